using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.TaskQueue;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Evvovik.DataProcessing.Base.ComponentTypes
{
    /// <inheritdoc cref="BasicDPComponent" />
    /// <summary>
    /// Base class for all Data Processing components that <b>need</b> a TaskQueue.
    /// </summary>
    /// <remarks>
    /// <para>Please use BasicDPComponent as the base for components that don't need task queue.</para>
    /// </remarks>
    public abstract class BasicDPComponentTQ : BasicDPComponent
    {
        /// <summary>
        /// Use this object in all derived classes to process the Data in parallel.
        /// If it has been initialized (usually in <see cref="Initialize(string,XElement,DPMetaDataStorage)"/>)
        /// the method <see cref="Release"/> calls <see cref="TaskQueue.WaitForFinish"/>,
        /// which suspends execution until all jobs are finished,
        /// and then releases it (with <see cref="MiscStaticTools.SafeDispose&lt;T&gt;"/>)
        /// </summary>
        private TaskQueue _taskQ;


        /// <summary>
        /// Time out in milliseconds which should be used for aborting the taskQ 
        /// </summary>
        private int _timeOut;

        /// <summary>
        /// TaskQ object which needs not to be derived but is created with defaults in <see cref="Initialize"/>
        /// </summary>
        public TaskQueue TaskQ => _taskQ;

        /// <summary>
        /// Cancel the TaskQueue in a save way
        /// </summary>
        /// <param name="taskQ">The TaskQueue (in a save way as it can be null).</param>
        /// <param name="millisecondsTimeout"><inheritdoc cref="TaskQueue.WaitForFinish"/></param>
        /// <exception cref="FatalProcessingException"><inheritdoc cref="OnErrorOccured(Exception,String,bool)"/></exception>
        public void CancelTaskQ(TaskQueue taskQ, int millisecondsTimeout)
        {
            // A null queue is a no-op, so Stop can call this before Initialize has created a
            // queue.
            if (taskQ == null)
            {
                return;
            }

            try
            {
                // Cancel only a running queue, but always wait so workers have stopped before
                // returning.
                if (!taskQ.IsFinished)
                {
                    taskQ.Cancel();
                }

                // Failures surface as AggregateException and are reported through OnError rather
                // than thrown to the caller.
                taskQ.WaitForFinish(millisecondsTimeout);
            }
            catch (AggregateException ae)
            {
                Logger.Error("CancelTaskQ: taskQ.WaitForFinish failed");
                OnError(ae, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
            }
        }

        /// <inheritdoc />
        public override void DataComplete(IDPComponent caller)
        {
            // Only the last upstream channel to finish closes the queue; earlier calls just count.
            bool allChannelsAreCompleted = IncrementDataCompleteAndCheckAllCompleted();

            Logger.Debug("DataComplete allChannelsAreCompleted={0}", allChannelsAreCompleted);
            if (allChannelsAreCompleted)
            {
                // After CompleteAdding no further jobs are accepted, so FinishProcessing can fire
                // once the queue drains.
                TaskQ?.CompleteAdding();
                // With no job ever added the queue's finish action will not signal completion, so
                // completion is forwarded here directly.
                if (!(TaskQ?.JobAdded ?? false))
                {
                    ForwardDataComplete();
                    // we were probably too fast adding jobs to taskQ (i.e. jobs were already executed)
                    OnProgress(1);
                    OnDataCompleted();
                }
            }
        }

        /// <inheritdoc />
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            // Passes -1 workers to fall back to the "DefaultTaskNo" meta data, and a 1000 ms
            // timeout.
            Initialize(name, xmlConfig, globalMetaData, -1, 1000); // default from TaskQueue
        }

        /// <summary>
        /// This method should be called by each derived class in its 
        /// <see cref="Initialize(string,XElement,DPMetaDataStorage)"/>-method
        /// to create the TaskQueue with performance relevant parameter.
        /// As this implementation is not to be modified each component can easily override the 
        /// threads needed for a parallel and serial processing.
        /// </summary>
        /// <param name="name">The name of the component.</param>
        /// <param name="xmlConfig">The xml configuration for the component.</param>
        /// <param name="globalMetaData">The global data container.</param>
        /// <param name="workerCount">
        /// The number of parallel executed tasks each time
        /// <see cref="TaskQueue.Add"/> is called, if less or equal 0 it is taken form
        /// the meta data "DefaultTaskNo" with default value 0.
        /// </param>
        /// <param name="timeOut">The time out for how long the TaskQ should wait until canceling.</param>
        /// <exception cref="FatalProcessingException"><inheritdoc cref="OnErrorOccured(Exception,String,bool)"/></exception>
        public virtual void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData, int workerCount, int timeOut)
        {
            // Any queue from an earlier initialization is drained and disposed first, so
            // re-initializing never leaks a queue.
            ReleaseTaskQ(timeOut);
            base.Initialize(name, xmlConfig, globalMetaData);
            Logger.Debug("Initialize({0}) base.Initialize complete", name);
            // Stored for Release and Stop, which run later without a timeout argument.
            _timeOut = timeOut;

            // Zero or negative counts fall back to "DefaultTaskNo", defaulting to 0.
            if (workerCount <= 0)
            {
                workerCount = GetMetaData("DefaultTaskNo", 0, 1);
            }

            var componentAtr = GetType().GetCustomAttributes(typeof(DPComponentAttribute), true);
            // Only the first DPComponentAttribute found, inherited ones included, decides GPU
            // handling.
            if (componentAtr.Length > 0 && (componentAtr[0] as DPComponentAttribute).UseGpu == GPU_OPTIONS.Mandatory)
            {
                // Reports the error through OnError but still goes on to create the GPU-locked
                // queue below.
                if (GetMetaData("Global_GPU_Disabled", -1, false))
                {
                    Logger.Error("GPU disabled but mandatory for component {0}", GetUniqueName());
                    OnError(new DataProcessingException("GPU disabled but mandatory"),
                        LogLevel.ERROR, GetTranslator().GENERAL_INITIALIZATION);
                }
                // Mandatory-GPU components share GPU_LOCK so their jobs run under that lock.
                _taskQ = new TaskQueue(
                    ex => OnError(ex, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR),
                    workerCount, GPU_LOCK);
            }

            // either we don't have a GPU or no need to lock
            if (_taskQ == null)
            {
                // Reached when the component is not Mandatory; the queue runs without a lock.
                _taskQ = new TaskQueue(
                    ex => OnError(ex, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR),
                    workerCount, null);
            }
            // FinishProcessing runs once the queue has finished all jobs after adding was
            // completed.
            TaskQ.SetFinishAction(FinishProcessing);
        }

        /// <inheritdoc />
        /// <remarks>
        /// <para>This sealed method implements BasicDPComponentTQ way of calling Filter, Init and Finish Actions.
        /// <br><b>Attention:</b> Do not override this method. If you must, you may break bahavior defined by <see cref="BasicDPComponentTQ" /></br>
        /// <br><b>Attention:</b> To process an IDPDataObject, override <see cref="ProcessDataObjectAction" />! Can be obtained via <see cref="BasicDPComponent.ProcessDataObject" />.</br>
        /// </para>
        /// </remarks>
        public sealed override void ProcessDataObject(IDPComponent caller, object dataObject)
        {
            // Null objects are dropped without logging or counting.
            if (dataObject == null)
            {
                return;
            }

            var filterResult = FilterDataObject(dataObject);
            switch (filterResult)
            {
                case FilterDataObjectResultType.UNEXPECTED_WARN:
                    (dataObject as IDPDataObject)?.Release("ProcessDataObject");
                    Logger.Warn("dataObject of unexpected Type {0} was sent to ProcessdataObject. Caller Type = {1}", dataObject.GetType(), caller?.GetType().Name);
                    break;

                case FilterDataObjectResultType.UNEXPECTED_ERROR:
                    (dataObject as IDPDataObject)?.Release("ProcessDataObject");
                    var msg = Logger.Format("dataObject of unexpected Type {0} was sent to ProcessdataObject. Caller Type = {1}", dataObject.GetType(), caller?.GetType().Name);
                    OnError(new ArgumentException(msg), LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                    break;

                case FilterDataObjectResultType.OMIT_OBJECT:
                    (dataObject as IDPDataObject)?.Release("ProcessDataObject");
                    break;

                case FilterDataObjectResultType.FORWARD:
                    ForwardDataObject(dataObject);
                    break;

                case FilterDataObjectResultType.PROCESSOBJECT:
                default:
                    // The first object to be processed also sets up the init action, which
                    // receives that first object.
                    if (!TaskQ.JobAdded)
                    {
                        Logger.Info("ProcessDataObject 1st call. Log for performance analysis.");
                        TaskQ.SetInitAction(() => InitActionAsync(dataObject));

                    }
                    // The lambda captures dataObject; releasing it is left to
                    // ProcessDataObjectAction.
                    TaskQ.Add(() => ProcessDataObjectAction(dataObject));
                    break;
            }
        }

        /// <inheritdoc />
        public sealed override void Release()
        {
            // Cancel first so running jobs can stop early before ReleaseTaskQ waits on them.
            CancelToken();
            ReleaseTaskQ(_timeOut);
            GCHelper.FullCollect();
            Logger.Debug("Release complete");
            OnReleased();
        }

        /// <summary>
        /// Release the TaskQ if it has been created already.
        /// </summary>
        /// <param name="millisecondsTimeout"><inheritdoc cref="TaskQueue.WaitForFinish" /></param>
        /// <exception cref="FatalProcessingException"><inheritdoc cref="OnErrorOccured(Exception,String,bool)"/></exception>
        public void ReleaseTaskQ(int millisecondsTimeout)
        {
            try
            {
                // Waits without a timeout; the millisecondsTimeout argument is not passed on.
                if (_taskQ != null && !_taskQ.IsFinished)
                {
                    _taskQ.WaitForFinish();
                }
            }
            catch (AggregateException ae)
            {
                Logger.Error("ReleaseTaskQ: taskQ.WaitForFinish failed");
                OnError(ae, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
            }
            finally
            {
                // Disposal runs in finally so the field is cleared even when waiting failed.
                MiscStaticTools.SafeDispose(ref _taskQ);
            }
        }

        /// <inheritdoc />
        public override void Stop()
        {
            Logger.Debug("Stop taskQ?={0}", _taskQ != null);
            try
            {
                // OnStopped runs in finally so listeners are told even if cancelling fails.
                CancelToken();
                CancelTaskQ(_taskQ, _timeOut);
            }
            finally
            {
                OnStopped();
                Logger.Debug("Stop complete");
            }
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                MiscStaticTools.SafeDispose(ref _taskQ);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Called in <see cref="ProcessDataObject" /> to check the Type of the given object.
        /// Can be overridden if more complex types can be handled by the derived component.
        /// </summary>
        /// <param name="dataObject">The object to be checked.</param>
        /// <returns>The result of the check.</returns>
        /// <remarks>
        /// This default implementation returns PROCESSOBJECT for every object.
        /// </remarks>
        protected virtual FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            return FilterDataObjectResultType.PROCESSOBJECT;
        }

        /// <summary>
        /// Finish the processing of the data. See <see cref="FinishAction"/>.
        /// That method should be overridden if you want to do finalizing work once the
        /// last task as ended execution.
        /// </summary>
        /// <exception cref="FatalProcessingException"><inheritdoc cref="OnErrorOccured(Exception,String,bool)"/></exception>
        protected void FinishProcessing()
        {
            // Copied to a local so that disposal clearing the field does not affect the checks
            // below.
            var localTaskQ = _taskQ; // possibly called in dispose method (Release()), so fix local refernce

            // do it manually to get time usage
            var stopWatch = Stopwatch.StartNew();
            try
            {
                // FinishAction is skipped for a cancelled queue or one that still holds jobs.
                if (localTaskQ != null && !localTaskQ.IsFinished && !localTaskQ.Cancelled && localTaskQ.JobCount == 0)
                {
                    FinishAction();
                }
            }
            finally
            {
                // Completion is forwarded even when FinishAction throws or is skipped, so
                // downstream components are never left waiting.
                ForwardDataComplete();
                OnProgress(1);
                OnDataCompleted();
                if (localTaskQ?.JobsProcessed > 0)
                {
                    // Converts Stopwatch ticks to ms; e.g. at Frequency 10,000,000, 25,000,000
                    // ticks give 2500 ms.
                    var ticksToMs = 1000f / Stopwatch.Frequency;
                    Logger.Info("Component {0} stats: {1} tasks, init {2}ms, processing {3}ms, finish {4}ms",
                        GetType().Name, localTaskQ.JobsProcessed,
                        (int)(localTaskQ.initTicks * ticksToMs), (int)(localTaskQ.processingTicks * ticksToMs), (int)(stopWatch.ElapsedTicks * ticksToMs)
                    );
                }
            }
        }

        /// <summary>
        /// This method is called once before the first invocation of the Filter and Process Action.
        /// In contrast to <see cref="ProcessDataObjectAction"/> this action is calls synced, if pooling is enabled.
        /// </summary>
        /// <param name="dataObject">The data object to handle this call.</param>
        /// <returns>true if there went everything well, false otherwise</returns>
        protected virtual async Task<bool> InitActionAsync(object dataObject)
        {
            // Runs the synchronous InitAction on a thread-pool thread so the queue can await it.
            return await Task.Run(() => InitAction(dataObject));
        }

        /// <summary>
        /// This method is called once before the first invocation of the Filter and Process Action.
        /// In contrast to <see cref="ProcessDataObjectAction"/> this action is calls synced, if pooling is enabled.
        /// </summary>
        /// <param name="dataObject">The data object to handle this call.</param>
        /// <returns>true if there went everything well, false otherwise</returns>
        protected virtual bool InitAction(object dataObject)
        {
            return true; // everything is fine
        }

        /// <summary>
        /// This method is called once after the last invocation of the Filter and Process Action.
        /// In contrast to <see cref="ProcessDataObjectAction"/> this action is calls synced, if pooling is enabled.
        /// </summary>
        protected virtual void FinishAction()
        {
        }

        /// <inheritdoc />
        protected override void OnDataCompleted()
        {
            base.OnDataCompleted();
            // Requests an asynchronous full collection after each completed data set.
            GCHelper.TriggerAsyncFullCollect();
        }

        /// <summary>
        /// The actual job to handle. 
        /// </summary>
        /// <param name="dataObject">The data object to process.</param>
        protected virtual void ProcessDataObjectAction(object dataObject)
        {
            // Default only logs; derived components must override this to do any work.
            Logger.Warn("Not implemented  ProcessDataObjectAction called unexpected with Type {0}", dataObject.GetType());
        }
    }
}
