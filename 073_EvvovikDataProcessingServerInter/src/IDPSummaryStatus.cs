using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Server.Interfaces
{
    /// <summary>
    /// Representation of the current state of the server.
    /// It contains initialized, release and stopped state as wel as progress, data availibility and warnings and errors.
    /// </summary>
    public interface IDPSummaryStatus
    {
        /// <summary>
        /// Returns enum representation of current state: Release stage for collection of components has highest priority, then Stopping, then Processing, then Initialize and implicit NotInitialized
        /// </summary>
        EStateTypes GetState();

        /// <summary>
        /// Gets or sets a value indicating whether data complete.
        /// Indicates the end of a processing activity for all components in status list
        /// </summary>
        bool DataComplete { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether initialized.
        /// Indicates initilaized state of all components in status list
        /// </summary>
        bool Initialized { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether release has been performed successfully.
        /// Indicates released state of all components in status list
        /// </summary>
        bool Released { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether stopped.
        /// Indicates stopped state of all components in status list
        /// </summary>
        bool Stopped { get; set; }
        /// <summary>
        /// Provide overall progress state with resolution full int (range:0-100) i.e. percent
        /// </summary>
        double Progress { get; set; }
        /// <summary>
        /// Point set of store data objects
        /// </summary>
        DataAvailableEventArguments[] DataObjects { get; set; }
        /// <summary>
        /// List of errors
        /// </summary>
        IErrorMessage[] Errors { get; set; }
        /// <summary>
        /// List of warnings
        /// </summary>
        IErrorMessage[] Warnings { get; set; }
    }
}
