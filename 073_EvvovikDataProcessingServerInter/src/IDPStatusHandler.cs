using System;
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Server.Interfaces
{
    /// <summary>
    /// Status messages are handled by this class. This class should be used to transmit progress information to GUI, e.g.
    /// </summary>
    public interface IDPStatusHandler : IDisposable
    {
        // events to publish
        /// <summary>
        /// Update for progress state (percent)
        /// </summary>
        event TotalProgressHandler TotalProgress;
        /// <summary>
        /// Done event.
        /// </summary>
        ///  <seealso cref="AllReleased"/>
        event AllInitializedHandler AllInitialized;
        /// <summary>
        /// Release complete event.
        /// </summary>
        event AllReleasedHandler AllReleased;
        /// <summary>
        /// Stopped complete event.
        /// </summary>
        event AllStoppedHandler AllStopped;
        /// <summary>
        /// New data event.
        /// </summary>
        event NewDataHandler NewData;
        /// <summary>
        /// Indicating the transport of all data. No new data objects will appear
        /// </summary>
        event AllDataCompleteHandler AllDataComplete;
        /// <summary>
        /// Error event.
        /// </summary>
        event ErrorHandler Error;
        /// <summary>
        /// Warning event
        /// </summary>
        event ErrorHandler Warning;

        // setters
        /// <summary>
        /// Gets or sets the number of components.
        /// </summary>
        int NumberOfComponents { get; set; }

        // handle events caused by states of components
        /// <summary>
        /// Handle a data available event.
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="data">Specification of data in the event</param>
        void HandleDataAvailable(object sender, DataAvailableEventArguments data);

        /// <summary>
        /// Handle a data complete event.
        /// This event indicates that there is no more follow-up data.
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="args">Specification of data in the event</param>
        void HandleDataComplete(object sender, EventArgs args);

        /// <summary>
        /// Handle an error event.
        /// </summary>
        /// <param name="sender">Then sender of the event</param>
        /// <param name="errorMessage">Specification of data in the event</param>
        void HandleError(object sender, IErrorMessage errorMessage);
        /// <summary>
        /// Handle an initialized event.
        /// </summary>
        /// <param name="sender">Then sender of the event</param>
        /// <param name="args">Specification of data in the event</param>
        void HandleInitialized(object sender, EventArgs args);
        /// <summary>
        /// Handle a progress event.
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="progress">Specification of data in the event</param>
        void HandleProgress(object sender, double progress);
        /// <summary>
        /// Handle a release event.
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="args">Specification of data in the event</param>
        void HandleReleased(object sender, EventArgs args);
        /// <summary>
        /// Handle a stopped event.
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="args">Specification of data in the event</param>
        void HandleStopped(object sender, EventArgs args);

        // setter/getter

        /// <summary>
        /// Returns a concrete description of the current processing progress
        /// </summary>
        /// <returns> Detailded state of the components</returns>
        List<StatusHandlerTypes.ComponentStatus> GetDetailedStatusList();
        /// <summary>
        /// Returns a summary description of the current processing progress
        /// </summary>
        /// <returns>Processing progress with information about progress and, initialzed state and data availibility</returns>
        IDPSummaryStatus GetSummaryStatus();

        /// <summary>
        /// Sets that caller of status handler (e.g. stop caller) is initialized
        /// </summary>
        void HandleCallerInitializationComplete();
        /// <summary>
        /// Sets that caller of status handler (e.g. stop caller) is not initialized anymore and will reset data
        /// </summary>
        void HandleCallerReset();
        /// <summary>
        /// Sets status to released by
        /// </summary>
        void SetStatusReleased();
        /// <summary>
        /// Start progress.
        /// </summary>
        void Start();

        /// <summary>
        /// End progress. If total progress is under 100% then report interrupt.
        /// </summary>
        void Stop();
        /// <summary>
        /// Deletes a specific DataAvailableEventArguments from internal memory.
        /// </summary>
        /// <param name="uid">the unique identifier</param>
        /// <returns>true,if dataObject successfully found and deleted, false otherwise</returns>
        bool DeleteDataObject(string uid);
        /// <summary>
        /// Gets a reference to the specific DataAvailableEventArguments. 
        /// </summary>
        /// <param name="uid">the unique identifier</param>
        /// <returns>a reference to the corresponding object or null</returns>
        DataAvailableEventArguments GetDataObject(string uid);
    }
}
