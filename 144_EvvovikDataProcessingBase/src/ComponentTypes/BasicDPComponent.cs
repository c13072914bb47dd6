using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.TaskQueue;


namespace Evvovik.DataProcessing.Base.ComponentTypes
{
    /// <summary>
    /// Basic Implementation for DPComponent
    /// Release must be called from any derived non abstract class!
    /// </summary>
    public abstract class BasicDPComponent<T> : BasicDPComponent
    {
        /// <summary>
        /// Continuation that runs after FinishProcessing. Stop and Release wait on it before the
        /// component is torn down.
        /// </summary>
        private Task _finisherTask = null;
        private TaskQueue<T> _taskQ = null;
        public TaskQueue<T> TaskQ => _taskQ;
        private int _timeOut;

        protected abstract void TaskComplete(T argument);

        /// <summary>
        /// Cancels the queue, then waits up to the timeout for running jobs. Errors that are only
        /// cancellations are dropped; any other error is logged and raised through OnError. A null
        /// queue is ignored.
        /// </summary>
        public void CancelTaskQ<TaskResult>(TaskQueue<TaskResult> taskQ, int millisecondsTimeout)
        {
            if (taskQ == null)
                return;

            taskQ.Cancel();
            try
            {
                taskQ.WaitForFinish(millisecondsTimeout);
            }
            catch (AggregateException ex)
            {
                ex = MiscStaticTools.GetExceptionsWithoutCancellation(ex, null);
                if (ex != null)
                {
                    Logger.Error("CancelTaskQ: taskQ.WaitForFinish failed");
                    OnError(ex, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                }
            }
        }


        /// <summary>
        /// DataComplete informs DPComponent that no more data are available
        /// when all InputChannels are completed, the process is forwarded
        /// to the connected next component.
        /// </summary>
        public override void DataComplete(IDPComponent caller)
        {
            // Only the call that completes the last input channel starts finishing, so earlier
            // upstream completions do not flush this component early.
            bool allChannelsAreCompleted = IncrementDataCompleteAndCheckAllCompleted();
            Logger.Debug("DataComplete allChannelsAreCompleted={0}", allChannelsAreCompleted);
            if (allChannelsAreCompleted)
            {
                // Finishing runs on its own task so the upstream caller is not blocked while the
                // queue drains.
                var t = new Task(() => {FinishProcessing();});
                // OnDataCompleted runs only when finishing did not fault; a fault goes to OnError
                // instead.
                _finisherTask = t.ContinueWith(task =>
                                               {
                                                   if (task.IsFaulted)
                                                       OnError(task.Exception, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);

                                                   else OnDataCompleted();
                                               });
                t.Start();
            }
        }

        /// <summary>
        /// Initialize
        /// Release must be called from any derived non abstract class!
        /// </summary>
        /// <param name="name">Name of the DPCPU</param>
        /// <param name="xmlConfig">xmlConfig for the DPCPU. May be Null if not configuration is needed.</param>
        /// <param name="globalMetaData">Global meta data storage containing Version independent Keys</param>
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            // Worker count -1 falls back to the "DefaultTaskNo" metadata, and 1000 ms is the stop
            // and release timeout.
            Initialize(name, xmlConfig, globalMetaData, -1, 1000);
        }


        /// <summary>
        /// Initialize
        /// Release must be called from any derived non abstract class!
        /// </summary>
        /// <param name="name">Name of the DPCPU</param>
        /// <param name="xmlConfig">xmlConfig for the DPCPU. May be Null if not configuration is needed.</param>
        /// <param name="globalMetaData">Global meta data storage containing Version independent Keys</param>
        public virtual void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData, int workerCount, int timeOut)
        {
            if (GetConfiguration() != null)
                Logger.Info("Initialize({0}) taskQ?={1}", name, _taskQ != null);

            // A second Initialize drops the queue from the earlier run before a new one is built.
            ReleaseTaskQ(timeOut);
            base.Initialize(name, xmlConfig, globalMetaData);
            Logger.Debug("Initialize({0}) base.Initialize complete", name);

            _timeOut = timeOut;
            // Zero or a negative value means the count comes from "DefaultTaskNo", with 1 as the
            // fallback.
            if (workerCount <= 0)
                workerCount = GetMetaData<int>("DefaultTaskNo", 0, 1);

            // Each result of ProcessDataObjectAction is handed to TaskComplete.
            _taskQ = new TaskQueue<T>(TaskComplete, workerCount);
        }

        /// <summary>
        /// Filters the incoming Data with "FilterDataObject".
        /// If the data Object can be processed, "ProcessDataObjectAction" is queued with it.
        /// </summary>
        public override void ProcessDataObject(IDPComponent caller, object dataObject)
        {
            // A null object is dropped quietly: it is neither filtered nor counted.
            if (dataObject == null)
                return;

            var filterResult = FilterDataObject(dataObject);

            switch (filterResult)
            {
                case FilterDataObjectResultType.UNEXPECTED_WARN:
                    (dataObject as IDPDataObject)?.Release();
                    Logger.Warn("dataObject of unexpected Type {0} was sent to ProcessdataObject. Caller Type = {1}", dataObject.GetType(), caller?.GetType().Name);
                    break;

                case FilterDataObjectResultType.UNEXPECTED_ERROR:
                    (dataObject as IDPDataObject)?.Release();
                    string strLog = Logger.Format("dataObject of unexpected Type {0} was sent to ProcessdataObject. Caller Type = {1}", dataObject.GetType(), caller?.GetType().Name);
                    OnError(new ArgumentException(strLog), LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                    break;

                case FilterDataObjectResultType.OMIT_OBJECT:
                    (dataObject as IDPDataObject)?.Release();
                    break;

                case FilterDataObjectResultType.FORWARD:
                    ForwardDataObject(dataObject);
                    break;

                default:
                    // Before the first job is queued, InitAction is set up with that first object.
                    if(!TaskQ.JobAdded)
                    {
                        Logger.Info("ProcessDataObject 1st call. Log for performance analysis.");
                        TaskQ.SetInitAction(() => InitAction(dataObject));
                    }
                    // The lambda captures dataObject, so the worker processes this same instance.
                    // It must not be released here.
                    TaskQ.Add(() => ProcessDataObjectAction(dataObject));
                    break;
            }
        }


        /// <summary>
        /// Release the component
        /// </summary>
        public override void Release()
        {
            Logger.Debug("Release taskQ?={0}", _taskQ != null);
            // The token is cancelled before the queue is released, so running jobs can see the
            // cancellation.
            CancelToken();
            if (_taskQ != null)
                ReleaseTaskQ(_timeOut);
            // The finisher may still be forwarding completion, so Release waits for it before
            // collecting memory.
            WaitForFinisherTask();

            // Free memory as much as possible
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            Logger.Debug("Release complete");
        }


        /// <summary>
        /// Releases the TaskQ
        /// </summary>
        public void ReleaseTaskQ(int millisecondsTimeout)
        {
            // Taking the field atomically means that when Release, OnDataCompleted and Initialize
            // overlap, only one caller disposes the queue.
            var taskQ = Interlocked.Exchange(ref _taskQ, null);
            if (taskQ == null)
                return;

            try
            {
                // A queue that never got a job and is not yet cancelled is cancelled before
                // Dispose.
                if ((taskQ.JobAdded == false) && (taskQ.Cancelled == false))
                    CancelTaskQ(taskQ, millisecondsTimeout);

                taskQ.Dispose();
                taskQ = null;
            }
            catch (Exception ex)
            {
                Logger.Warn(ex.Message);
            }
        }


        /// <summary>
        /// Cancels the processing of this component
        /// Stop the taskQ and wait for the finisher task.
        /// </summary>
        public override void Stop()
        {
            Logger.Debug("Stop taskQ?={0}", _taskQ != null);
            try
            {
                CancelToken();
                // Any exception from these steps still goes through finally, so OnStopped is
                // always raised.
                CancelTaskQ(_taskQ, _timeOut);
                WaitForFinisherTask();
            }
            finally
            {
                OnStopped();
                Logger.Debug("Stop complete");
            }
        }


        /// <summary>
        /// Dispose Method, which disposes managed/unmanaged resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_taskQ != null)
                {
                    _taskQ.Dispose();
                    _taskQ = null;
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// The default accepts every object; derived classes narrow this down.
        /// </summary>
        protected virtual FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // place the Filtering Code into derived Classes!
            return FilterDataObjectResultType.PROCESSOBJECT;
        }


        /// <summary>
        /// There are no more data. Wait until all processed data are flushed. Usually called from "DataComplete".
        /// </summary>
        protected virtual void FinishProcessing()
        {
            try
            {
                // No timeout here: this blocks until every queued job is done.
                _taskQ.WaitForFinish();
            }
            catch (AggregateException ex)
            {
                ex = MiscStaticTools.GetExceptionsWithoutCancellation(ex, null);
                if (ex != null)
                {
                    Logger.Error("FinishProcessing: _taskQ.WaitForFinish failed");
                    OnError(ex, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                }
            }
            finally
            {
                // Runs in finally, so the next components are told about completion even when
                // waiting failed.
                ForwardDataComplete();
            }
        }


        protected virtual bool InitAction(object dataObject)
        {
            return true;
        }


        protected override void OnDataCompleted()
        {
            base.OnDataCompleted();
            // Applies to the next full blocking collection only; after that, large object heap
            // compaction falls back to the default.
            System.Runtime.GCSettings.LargeObjectHeapCompactionMode = System.Runtime.GCLargeObjectHeapCompactionMode.CompactOnce;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            // After completion the queue is not needed anymore. A new Initialize creates another
            // one.
            if (_taskQ != null)
                ReleaseTaskQ(_timeOut);
        }


        /// <summary>
        /// Derived classes must override this to process data; the default only logs and yields
        /// default(T).
        /// </summary>
        protected virtual T ProcessDataObjectAction(object dataObject)
        {
            Logger.Warn("Not implemented  ProcessDataObjectAction called unexpected with Type {0}", dataObject.GetType());
            return default(T);
        }


        protected void WaitForFinisherTask()
        {
            var finisherTask = _finisherTask;
            if (finisherTask == null)
                return;

            if (!finisherTask.IsCompleted)
            {
                Logger.Debug("WaitForFinisherTask: waiting");
                finisherTask.Wait();
            }
            // Exchange leaves the task with a single caller, so a concurrent call does not dispose
            // it twice.
            finisherTask = Interlocked.Exchange(ref _finisherTask, null);
            finisherTask?.Dispose();
            Logger.Debug("WaitForFinisherTask: complete");
        }
    }
}
