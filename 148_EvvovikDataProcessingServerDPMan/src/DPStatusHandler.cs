/*
 * Combines lifecycle, progress, error and data reports from a set number of processing components
 * into one summary status, and raises aggregate events when that summary changes. The Handle
 * methods record each report in a per-component entry or in shared queues and a dictionary, then
 * signal a wait handle. A background task created by Start wakes on that signal and calls
 * GenerateSummaryStatus, which builds a fresh snapshot, swaps it in and compares it with the
 * previous one to decide which events to raise. NumberOfComponents must be set before components
 * report, because the entry cap and all averages depend on it. Stop cancels the worker and builds
 * one last snapshot on the calling thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Server.Interfaces;

namespace Evvovik.DataProcessing.Server.DPManager
{
	public class DPStatusHandler : IDPStatusHandler, IDisposable
	{
		#region Member
		/// <summary>
		/// One mutable status entry per reporting component, created on first contact; reads and
		/// writes go through _statusTableLock.
		/// </summary>
		private Dictionary<IDPComponent, StatusHandlerTypes.ComponentStatus> _statusTable;
		private readonly object _statusTableLock = new object ();
		/// <summary>
		/// Errors and warnings only grow between Start calls, so GenerateSummaryStatus can find new
		/// ones by comparing against the previous snapshot's arrays.
		/// </summary>
		private ConcurrentQueue<IErrorMessage> _exceptions;
		private ConcurrentQueue<IErrorMessage> _warnings;
		private readonly Logger _logger;

		/// <summary>
		/// Published data keyed by UID; set to null by Stop, after which GetDataObject throws and
		/// DeleteDataObject returns false.
		/// </summary>
		private ConcurrentDictionary<string, DataAvailableEventArguments> _dataObjects;

		/// <summary>
		/// The current snapshot returned by GetSummaryStatus; GenerateSummaryStatus replaces it
		/// rather than editing it, except for the ResetCount and flag updates in HandleCallerReset
		/// and GenerateSummaryStatus.
		/// </summary>
		private DPSummaryStatus _summaryStatus;
		/// <summary>
		/// Stays -1 after Start until NumberOfComponents is assigned.
		/// </summary>
		private int _numberOfComponents;

		private bool _dpManagerInitializationIsComplete;
		/// <summary>
		/// Written by the caller's thread and read by the worker during summary generation.
		/// </summary>
		private volatile DPManager.ESecondInitStatus _secondInitStatus;

		#region StatusUpdate

		private Task _statusUpdateTask;
		private AutoResetEvent _statusUpdateWaitHandle;
		private CancellationTokenSource _cts;

		#endregion StatusUpdate

		#region Event Handling Variables
		/// <summary>
		/// Set by SetStatusReleased to report Released without every component having sent
		/// Released.
		/// </summary>
		private bool _allReleased = false;

		#endregion
		#endregion Member

		#region Ctor

		public DPStatusHandler ()
		{
			_logger = new Logger ("StatusHandler");
			this.TotalProgressUpdateDifference = 0.05f;
			this.ProgressUpdateIntervalMS = 500.0;
			// The constructor already starts the background worker, so a new instance needs no
			// separate Start call.
			Start ();
		}

		#endregion Ctor

		#region IDPStatusHandler Members

		#region Events

		/// <summary>
		/// Raised once all initialized methods have been called
		/// </summary>
		public event AllInitializedHandler AllInitialized;

		/// <summary>
		/// Raised once all stopped methods have been called
		/// </summary>
		public event AllStoppedHandler AllStopped;

		/// <summary>
		/// Raised once all DataComplete events have been called
		/// </summary>
		public event AllDataCompleteHandler AllDataComplete;

		public event AllReleasedHandler AllReleased;

		/// <summary>
		/// Raised each time the progress is updated
		/// </summary>
		public event TotalProgressHandler TotalProgress;

		/// <summary>
		/// Raised each time an error is made available
		/// </summary>
		public event ErrorHandler Error;

		/// <summary>
		/// Raised each time a warning is made available
		/// </summary>
		public event ErrorHandler Warning;

		/// <summary>
		/// Raised each time new data is available
		/// </summary>
		public event NewDataHandler NewData;

		#endregion Events



		/// <summary>
		/// Public property to access for the total number of process steps.
		/// </summary>
		public int NumberOfComponents
		{
			get { return _numberOfComponents; }
			set
			{
				if (value < 1)
				{
					throw new DataProcessingException("Number of components must be at least one");
				}
				_numberOfComponents = value;
				// The averages and completion counts depend on this value, so a new snapshot is
				// requested.
				UpdateSummaryStatus();
			}
		}

		/// <summary>
		/// Minimum rise in total progress before GenerateSummaryStatus logs it again; -1 logs every
		/// change.
		/// </summary>
		public double TotalProgressUpdateDifference
		{
			get;
			set;
		}

		/// <summary>
		/// Minimum time between logged per-component progress messages; -1 logs every one.
		/// </summary>
		public double ProgressUpdateIntervalMS
		{
			get;
			set;
		}
		public void HandleCallerReset()
		{
			// A reset is accepted only after the summary reported Initialized and before it
			// reported Stopped.
			if (!_summaryStatus.Initialized || _summaryStatus.Stopped)
			{
				throw new DataProcessingException(string.Format("DPStatusHandler: Invalid state for Reset Initialized={0} Stopped={1}", _summaryStatus.Initialized, _summaryStatus.Stopped));
			}

			lock (_statusTableLock)
			{
				// Components register again from scratch after a reset, and the caller must call
				// HandleCallerInitializationComplete again.
				_statusTable = new Dictionary<IDPComponent, StatusHandlerTypes.ComponentStatus>();
				_dpManagerInitializationIsComplete = false;
				_summaryStatus.ResetCount++;
				_summaryStatus.Stopped = false;
				// Clearing the flags on the current snapshot means the next generated snapshot
				// sees Initialized going from false to true again, so AllInitialized fires again
				// for the new cycle.
				_summaryStatus.Initialized = false;
				_summaryStatus.Progress = 0;
			}
		}

		/// <summary>
		/// Marks the caller's own setup as done; the summary reports Initialized only when this
		/// flag and every component's Initialized flag are set. A second call before a reset or
		/// Start throws.
		/// </summary>
		public void HandleCallerInitializationComplete()
		{
			_logger.Debug("HandleDPManagerInitializationComplete called");
			if (_dpManagerInitializationIsComplete)
			{
				throw new DataProcessingException("HandleDPManagerInitializationComplete: invalid state - already set");
			}

			_dpManagerInitializationIsComplete = true;
			UpdateSummaryStatus();
		}

		/// <summary>
		/// Initialize or reset the component.
		/// </summary>
		public void Start()
		{
			// Start can be called again, so the previous worker task, wait handle and token source
			// are released before new ones are created.
			MiscStaticTools.SafeDispose(ref _statusUpdateTask);
			MiscStaticTools.SafeDispose(ref _statusUpdateWaitHandle);
			MiscStaticTools.SafeDispose(ref _cts);

			_lastProgressLogged = -1;
			_numberOfComponents = -1;

			_dpManagerInitializationIsComplete = false;
			_allReleased = false;

			_statusTable = new Dictionary<IDPComponent, StatusHandlerTypes.ComponentStatus>();
			_exceptions = new ConcurrentQueue<IErrorMessage>();
			_warnings = new ConcurrentQueue<IErrorMessage>();
			_dataObjects = new ConcurrentDictionary<string, DataAvailableEventArguments>();


			_summaryStatus = new DPSummaryStatus();
			// -1 marks that no initialization has completed yet; GenerateSummaryStatus turns it
			// into 0 on the first Initialized transition.
			_summaryStatus.ResetCount = -1;

			_statusUpdateWaitHandle = new AutoResetEvent(false);
			_cts = new CancellationTokenSource();
			// The task is created unstarted so the logging continuation is attached before the
			// worker can run.
			_statusUpdateTask = new Task(StatusUpdateWorker, TaskCreationOptions.None);
			var handler = _statusUpdateTask.ContinueWith(StatusUpdateWorkerContinue);
			_statusUpdateTask.Start();
			// The stored task is the continuation, so Stop waits for, and Dispose releases, the
			// continuation rather than the worker itself.
			_statusUpdateTask = handler;
		}

		/// <summary>
		/// Interrupt running process. The component can be resetted.
		/// </summary>
		public void Stop()
		{
			_logger.Debug("Stop called");
			// Cancelling signals the token's wait handle, which ends the worker's WaitAny loop.
			_cts.Cancel();
			_statusUpdateWaitHandle.Set(); // in case _statusUpdateTask waits on the _statusUpdateWaitHandle
			// The worker must be finished before the final summary is built here, so two summaries
			// are never generated at once and no worker run follows the last one.
			_statusUpdateTask.Wait();
			GenerateSummaryStatus();

			_dataObjects = null;
			if (_summaryStatus == null)
			{
				_summaryStatus = new DPSummaryStatus();
			}

			_logger.Debug("Stop complete");
		}

		public void HandleInitialized(object sender, EventArgs args)
		{
			HandleEvent(sender, cs => { cs.Initialized = true; }, "Initialized");
		}

		public void HandleStopped(object sender, EventArgs args)
		{
			HandleEvent(sender, cs => { cs.Stopped = true; }, "Stopped");
		}

		/// <summary>
		/// Keeps each component's progress between 0 and 1 and never lower than its last value:
		/// with a stored 0.4, a report of 0.3 is raised to 0.4, and a report of 1.3 becomes 1.0.
		/// </summary>
		public void HandleProgress(object sender, double progress)
		{
			if (sender is IDPComponent)
			{
				var component = sender as IDPComponent;
				StatusHandlerTypes.ComponentStatus componentStatus;
				lock (_statusTableLock)
				{
					componentStatus = GetComponentStatus(component);
				}
				if (progress < componentStatus.Progress)
				{
					_logger.Warn("Received invalid progress from {0}. Progress received is {1} but last progress is {2}.", component.GetUniqueName(), progress, componentStatus.Progress);
					// Because the value is raised to the stored progress first, a negative report
					// is ignored only while the stored progress is still 0.
					progress = componentStatus.Progress;
				}
				if (progress < 0.0)
				{
					_logger.Warn("Received progress < 0 ({0}) from {1}, ignoring", progress, component.GetUniqueName());
					return;
				}

				if (progress > 1.0)
				{
					_logger.Warn("Received progress > 1 ({0}) from {1}, setting progress to 1", progress, component.GetUniqueName());
					progress = 1.0;
				}



				string message = null;
				var timeSpan = DateTime.Now - componentStatus.LastUpdate;
				// LastUpdate is refreshed by HandleEvent on every event from the component, so the
				// interval counts from that component's latest event of any kind. With the default
				// 500 ms, an event arriving 600 ms after the previous one gets a log message.
				if (timeSpan.TotalMilliseconds >= ProgressUpdateIntervalMS || ProgressUpdateIntervalMS == -1)
				{
					message = string.Format("Progress (only printed every {0} ms)", ProgressUpdateIntervalMS);
				}

				// A null message still updates the progress; it only suppresses the debug log line
				// in HandleEvent.
				HandleEvent(component, cs => { cs.Progress = progress; }, message);
				return;
			}
			_logger.Warn("HandleProgress: Received event from unknown class type {0}", sender);
		}

		public void HandleDataComplete(object sender, EventArgs args)
		{
			if (sender is IDPComponent)
			{
				var component = sender as IDPComponent;
				_logger.Debug("Component {0} sent DataComplete", component.GetUniqueName());
			}
			HandleEvent(sender, cs =>
			{
				// Completed data counts as full progress for the average, whatever the component
				// last reported.
				cs.Progress = 1.0;
				cs.DataComplete = true;
			}, "DataComplete");
		}

		public void HandleError(object sender, IErrorMessage errorMessage)
		{
			// Only FATAL and ERROR count as errors; every other severity is kept and raised as a
			// warning.
			if (errorMessage.Severity == LogLevel.FATAL || errorMessage.Severity == LogLevel.ERROR)
			{
				_exceptions.Enqueue(errorMessage);
			}
			else
			{
				_warnings.Enqueue(errorMessage);
			}
			UpdateSummaryStatus();
		}



		public void HandleReleased(object sender, EventArgs args)
		{
			HandleEvent(sender, cs => { cs.Released = true; }, "Released");
		}


		public void HandleDataAvailable(object sender, DataAvailableEventArguments args)
		{
			_logger.Info("Data is available: \"{0}\" with type {1}", args.UID, args.DataType);
			// A UID can be published once; publishing it again throws until DeleteDataObject
			// removes it.
			if (!_dataObjects.TryAdd(args.UID, args))
			{
				throw new DataProcessingException(string.Format("HandleDataAvailable: already present \"{0}\"", args.UID));
			}
			UpdateSummaryStatus();
		}

		public void HandleSecondInitStatusChanged(DPManager.ESecondInitStatus currentStatus)
		{
			// While this status is STARTED, the summary never reports Released.
			_secondInitStatus = currentStatus;
			UpdateSummaryStatus();
		}

		public void SetStatusReleased()
		{
			_allReleased = true;
			UpdateSummaryStatus();
		}

		public IDPSummaryStatus GetSummaryStatus()
		{
			return _summaryStatus;
		}

		public List<StatusHandlerTypes.ComponentStatus> GetDetailedStatusList()
		{
			return _statusTable.Values.ToList();
		}

		public DataAvailableEventArguments GetDataObject(string uid)
		{
			_logger.Debug("GetDataObject uid=\"{0}\"", uid);
			var ds = _dataObjects;
			if (ds == null)
			{
				throw new DataProcessingException(string.Format("GetDataObject: dataObjects==null looking for UID {0}!", uid));
			}
			// Works on an array copy of the dictionary so entries added or removed at the same
			// time do not affect the count.
			var res = ds.ToArray().Where(x => x.Key.Equals(uid));
			int cnt = res.Count();
			switch (cnt)
			{
				case 0:
					throw new DataProcessingException(string.Format("No entry for UID {0} found!", uid));
				case 1:
					return res.First().Value;
				default:
					throw new DataProcessingException(string.Format("Found {0} entries for UID {1}", cnt, uid));
			}
		}

		public bool DeleteDataObject(string uid)
		{
			var ds = _dataObjects;
			if (ds == null)
			{
				_logger.Warn("DeleteDataObject \"{0}\": dataObjects==null", uid);
				return false;
			}
			_logger.Info($"DeleteDataObject \"{uid}\" count={ds.Count}");

			DataAvailableEventArguments args;
			// The data object is disposed here, after removal, so GenerateSummaryStatus will no
			// longer include it in any new snapshot.
			bool result = ds.TryRemove(uid, out args);

			if (args != null)
			{
				if (args.DataObject is IDisposable)
				{
					string msg = $"DeleteDataObject \"{uid}\": Calling dispose.";
					_logger.Info(msg);
					(args.DataObject as IDisposable).Dispose();
				}
			}

			args = null;

			_logger.Info($"DeleteDataObject \"{uid}\" complete count={ds.Count} found={result}");

			if (!result)
			{
				return false;
			}
			// A summary update is requested only when an entry was actually removed; the removal
			// then counts as a reload in GenerateSummaryStatus.
			UpdateSummaryStatus();
			return true;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion IDPStatusHandler Members

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_statusUpdateTask != null)
				{

					_logger.Info($"Dispose: _statusUpdateTask Status={_statusUpdateTask.Status}");
					try
					{
						
						// Disposing a task that has not completed throws
						// InvalidOperationException, which is logged instead of passed to the
						// caller.
						_statusUpdateTask.Dispose();
					}
					catch(InvalidOperationException ioe)
					{
						_logger.Error($"Dispose: \"{ioe}\"");
					}

					_statusUpdateTask = null;
				}

				if (_statusUpdateWaitHandle != null)
				{
					_statusUpdateWaitHandle.Dispose();
					_statusUpdateWaitHandle = null;
				}

				if (_cts != null)
				{
					_cts.Dispose();
					_cts = null;
				}
			}
		}

		#region internal stuff

		/// <summary>
		/// Wake up StatusUpdateWorker
		/// </summary>
		private void UpdateSummaryStatus()
		{
			// The AutoResetEvent merges several quick signals into one wake-up; no report is lost
			// because each summary reads the whole current state.
			_statusUpdateWaitHandle.Set();
		}

		private void StatusUpdateWorker()
		{
			_logger.Debug("StatusUpdateWorker called");
			// WaitAny returns 0 for the update signal and 1 for cancellation; when both are set it
			// returns 0, so the inner check skips that run and the next wait returns 1 and ends
			// the loop.
			while (WaitHandle.WaitAny(new WaitHandle[] {_statusUpdateWaitHandle, _cts.Token.WaitHandle}) == 0)
			{
				if (!_cts.IsCancellationRequested)
				{
					GenerateSummaryStatus();
				}
			}
		}

		private void StatusUpdateWorkerContinue(Task task)
		{
			_logger.Debug("StatusUpdateWorker finished");
			if (task.IsFaulted)
			{
				_logger.Error("StatusUpdateWorker faulted: {0}", task.Exception);
				return;
			}
			_logger.Debug("StatusUpdateWorker finished without faults");
		}

		/// <summary>
		/// Finds or creates the sender's entry, applies the change and stamps LastUpdate. Senders
		/// that are not components are logged and ignored. The change is applied outside the table
		/// lock.
		/// </summary>
		private void HandleEvent(object sender, Action<StatusHandlerTypes.ComponentStatus> action, string updatedState)
		{
			if (sender is IDPComponent)
			{
				var component = sender as IDPComponent;
				if (updatedState != null)
				{
					_logger.Debug("Received {0} from {1}", updatedState, component.GetUniqueName());
				}
				StatusHandlerTypes.ComponentStatus componentStatus;
				lock (_statusTableLock)
				{
					componentStatus = GetComponentStatus(component);
				}
				action(componentStatus);
				componentStatus.LastUpdate = DateTime.Now;
				UpdateSummaryStatus();
				return;
			}
			_logger.Warn("HandleEvent: Received event from unknown class type {0}", sender);
		}

		/// <summary>
		/// Synchronized locks on the instance, so the worker and Stop never build summaries at the
		/// same time.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private void GenerateSummaryStatus()
		{
			StatusHandlerTypes.ComponentStatus[] componentStatusArray;
			lock (_statusTableLock)
			{
				// The entries are copied under the lock so the loop below runs without holding it.
				componentStatusArray = new StatusHandlerTypes.ComponentStatus[_statusTable.Values.Count()];
				_statusTable.Values.CopyTo(componentStatusArray, 0);
			}

			// new instance
			var summaryStatus = new DPSummaryStatus();
			// hold old status object (reference)
			DPSummaryStatus oldSummaryStatus = null;

			// swap old object to oldSummaryStatus
			Interlocked.Exchange<DPSummaryStatus>(ref oldSummaryStatus, _summaryStatus);

			double totalProgress = 0;
			int totalInitialized = 0;
			int totalDataComplete = 0;
			int totalReleased = 0;
			int totalStopped = 0;

			foreach (StatusHandlerTypes.ComponentStatus componentStatus in componentStatusArray)
			{
				totalProgress += componentStatus.Progress;
				if (componentStatus.Initialized)
				{
					totalInitialized++;
				}
				if (componentStatus.DataComplete)
				{
					totalDataComplete++;
				}
				if (componentStatus.Released)
				{
					totalReleased++;
				}
				if (componentStatus.Stopped)
				{
					totalStopped++;
				}
			}

			// Components that have not reported yet add 0: with 3 components at 1.0, 0.5 and no
			// report, progress is 1.5 / 3 = 0.5.
			summaryStatus.Progress = totalProgress/_numberOfComponents;
			summaryStatus.Initialized = (totalInitialized == _numberOfComponents) && _dpManagerInitializationIsComplete;
			summaryStatus.DataComplete = totalDataComplete == _numberOfComponents;
			// Released is reported when all components released or SetStatusReleased was called,
			// and in either case only while the second initialization is not STARTED.
			summaryStatus.Released = ((totalReleased == _numberOfComponents) || _allReleased) && (_secondInitStatus != DPManager.ESecondInitStatus.STARTED);
			summaryStatus.Stopped = totalStopped == _numberOfComponents;

			if (summaryStatus.Initialized != oldSummaryStatus.Initialized)
			{
				_logger.Info("Initialized: {0}", summaryStatus.Initialized);
			}
			if (summaryStatus.DataComplete != oldSummaryStatus.DataComplete)
			{
				_logger.Info("DataComplete: {0}", summaryStatus.DataComplete);
			}
			if (summaryStatus.Released != oldSummaryStatus.Released)
			{
				_logger.Info("Released: {0}", summaryStatus.Released);
			}
			if (summaryStatus.Stopped != oldSummaryStatus.Stopped)
			{
				_logger.Info("Stopped: {0}", summaryStatus.Stopped);
			}
			if (summaryStatus.Progress != oldSummaryStatus.Progress)
			{
				// Logs only larger steps: with 0.05 and 0.10 last logged, 0.14 is skipped and 0.16
				// is logged and becomes the new reference.
				if (summaryStatus.Progress - _lastProgressLogged > TotalProgressUpdateDifference || TotalProgressUpdateDifference == -1)
				{
					_logger.Debug("Progress (only printed in {0:F2} steps): {1}", TotalProgressUpdateDifference, summaryStatus.Progress);
					_lastProgressLogged = summaryStatus.Progress;
				}
			}

			summaryStatus.Errors = _exceptions.ToArray();
			summaryStatus.Warnings = _warnings.ToArray();

			List<DataAvailableEventArguments> dl = new List<DataAvailableEventArguments>(_dataObjects.Count);
			foreach (var keyValuePair in _dataObjects)
			{
				dl.Add(keyValuePair.Value);
			}
			summaryStatus.DataObjects = dl.ToArray();

			// Read before the swap, so the count comes from the snapshot being replaced, including
			// any increments from HandleCallerReset.
			summaryStatus.ResetCount = _summaryStatus.ResetCount;

			// Events are raised after the swap, so handlers that call GetSummaryStatus see the new
			// snapshot; they run on the worker thread, or on Stop's thread for the final summary.
			oldSummaryStatus = Interlocked.Exchange<DPSummaryStatus>(ref _summaryStatus, summaryStatus);

			if (_summaryStatus.Initialized && !oldSummaryStatus.Initialized)
			{
				if (_summaryStatus.ResetCount == -1)
				{
					_summaryStatus.ResetCount = 0;
				}
				if (AllInitialized != null)
				{
					AllInitialized(this, EventArgs.Empty);
				}
			}

			if (_summaryStatus.Progress != oldSummaryStatus.Progress)
			{
				if (TotalProgress != null)
				{
					TotalProgress(this, new StatusHandlerTypes.OnTotalProgressEventArgs(_summaryStatus.Progress));
				}
			}

			long newDataCounter = 0;
			foreach (var currentDat in summaryStatus.DataObjects)
			{
				// Data counts as new when the previous snapshot's array does not contain it, so
				// each published object raises NewData once.
				if (!oldSummaryStatus.DataObjects.Contains(currentDat))
				{
					newDataCounter++;
					if (NewData != null)
					{
						NewData(this, currentDat);
					}
				}
			}

			// The total is larger than the current count only when entries left since the last
			// snapshot. For example, with 3 old entries, one deleted and one added, the count is 3
			// + 1 > 3.
			bool dataobjectsReloaded = (oldSummaryStatus.DataObjects.Length + newDataCounter) > summaryStatus.DataObjects.Length;

			foreach (var error in summaryStatus.Errors)
			{
				if (!oldSummaryStatus.Errors.Contains(error))
				{
					if (Error != null)
					{
						Error(this, new StatusHandlerTypes.OnErrorHandlerEventArgs(error));
					}
				}
			}

			foreach (var warning in summaryStatus.Warnings)
			{
				if (!oldSummaryStatus.Warnings.Contains(warning))
				{
					if (Warning != null)
					{
						Warning(this, new StatusHandlerTypes.OnErrorHandlerEventArgs(warning));
					}
				}
			}

			if (summaryStatus.DataComplete && !oldSummaryStatus.DataComplete)
			{
				if (AllDataComplete != null)
				{
					AllDataComplete(this, EventArgs.Empty);
				}
			}

			if (summaryStatus.Released && !oldSummaryStatus.Released)
			{
				if (AllReleased != null)
				{
					AllReleased(this, EventArgs.Empty);
				}
			}

			if (summaryStatus.Stopped && !oldSummaryStatus.Stopped)
			{
				if (AllStopped != null)
				{
					AllStopped(this, EventArgs.Empty);
				}
			}

			if (dataobjectsReloaded)
			{
				// After a removal, the replaced snapshot's array is emptied and a collection is
				// forced, so deleted data is no longer held by that snapshot.
				oldSummaryStatus.DataObjects = new DataAvailableEventArguments[0];
				GC.Collect();
			}
			
		}

		/// <summary>
		/// Gets the component status from status table for given <paramref name="component"/>
		/// </summary>
		/// <param name="component">Component to get status from</param>
		/// <returns></returns>
		private StatusHandlerTypes.ComponentStatus GetComponentStatus(IDPComponent component)
		{
			StatusHandlerTypes.ComponentStatus componentStatus;
			lock (_statusTableLock)
			{
				if (_statusTable.ContainsKey(component))
				{
					componentStatus = _statusTable[component];
				}
				else
				{
					// Enforces the component cap from NumberOfComponents; while that value is
					// still -1 the count never matches, so entries are not limited.
					if (_statusTable.Count == _numberOfComponents)
					{
						throw new DataProcessingException(string.Format("Maximum number of components exceeded, maximum number is {0}", _numberOfComponents));
					}
					componentStatus = new StatusHandlerTypes.ComponentStatus(component);
					_statusTable.Add(component, componentStatus);
				}
			}
			return componentStatus;
		}

		/// <summary>
		/// Total progress at the last progress log line; Start resets it to -1 so the first change
		/// is always logged.
		/// </summary>
		private double _lastProgressLogged;

		#endregion internal stuff
	}
}
