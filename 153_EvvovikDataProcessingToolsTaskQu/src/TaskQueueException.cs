using System;

namespace Evvovik.DataProcessing.Tools.TaskQueue
{
    /// <summary>
    /// Raised by a task queue about its own state (e.g. workers still running after the wait timed out).
    /// </summary>
    [Serializable]
    public class TaskQueueException : Exception
    {
        public TaskQueueException(string message)
            : base(message)
        {
        }

        public TaskQueueException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
