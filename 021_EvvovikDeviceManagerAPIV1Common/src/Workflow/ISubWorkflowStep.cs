using System;

namespace Evvovik.DeviceManager.API.V1.Common.Workflow
{
    /// <summary>
    /// A single step of a sub-workflow run by ISubWorkflowManager.
    /// </summary>
    public interface ISubWorkflowStep
    {
        /// <summary>
        /// Raise when the result of CanPerform may have changed, so bound commands and buttons can
        /// re-query it.
        /// </summary>
        event Action CanExecuteChanged;

        /// <summary>
        /// The step name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Check performable
        /// </summary>
        bool CanPerform();

        /// <summary>
        /// Perform step
        /// </summary>
        void Perform();

        /// <summary>
        /// Check if current step could be terminated
        /// </summary>
        bool CanTerminate();

        /// <summary>
        /// Function is called after step is terminated
        /// </summary>
        void OnTerminate();
    }
}
