/*
 * Declares a handler whose Handle methods take per-sender initialization, stop, progress,
 * completion, error, release and data events, and which exposes aggregate events such as
 * AllInitialized and TotalProgress. Callers read the combined state through GetSummaryStatus or
 * per-component entries through GetDetailedStatusList. They fetch or delete stored data objects by
 * uid.
 */
using System;
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Exceptions;

namespace Evvovik.DataProcessing.Server.DPManager
{
    public interface IDPStatusHandler : IDisposable
    {
        event AllInitializedHandler AllInitialized;
        event AllStoppedHandler AllStopped;
        event AllDataCompleteHandler AllDataComplete;
        event AllReleasedHandler AllReleased;
        event TotalProgressHandler TotalProgress;
        event ErrorHandler Error;
        event ErrorHandler Warning;
        event NewDataHandler NewData;

        int NumberOfComponents { get; set; }

        /// <summary>
        /// These signatures match the EventHandler types taken by the Register methods of
        /// IDPChainBuilder, so the methods can be passed straight in as handlers.
        /// </summary>
        void HandleInitialized(object sender, EventArgs args);
        void HandleStopped(object sender, EventArgs args);
        void HandleProgress(object sender, double progress);
        void HandleDataComplete(object sender, EventArgs args);
        void HandleError(object sender, IErrorMessage errorMessage);
        void HandleReleased(object sender, EventArgs args);
        void HandleDataAvailable(object sender, DataAvailableEventArguments data);
        void HandleSecondInitStatusChanged(DPManager.ESecondInitStatus currentStatus);

        void SetStatusReleased();
        IDPSummaryStatus GetSummaryStatus();
        List<StatusHandlerTypes.ComponentStatus> GetDetailedStatusList();
        DataAvailableEventArguments GetDataObject(string uid);
        void Stop();
        void Start();
        void HandleCallerReset();
        void HandleCallerInitializationComplete();
        bool DeleteDataObject(string uid);
    }
}
