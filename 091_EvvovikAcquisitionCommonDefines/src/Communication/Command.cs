using System;

namespace Evvovik.Acquisition.Common.Defines.Communication
{
    /// <summary>
    /// GetState is 0 and is the default command of a new message.
    /// </summary>
    [Serializable]
    public enum Command
    {
        GetState = 0,

        /// <summary>
        /// Sync-Command has finished
        /// </summary>
        FinishedSync,
 
        /// <summary>
        /// Async-Command has finished
        /// </summary>
        FinishedAsync,
        Failed,
        Async,
        Sync,

        /// <summary>
        /// AOS is busy with last command. New command could not be accepted.
        /// </summary>
        Accepted
    }
}
