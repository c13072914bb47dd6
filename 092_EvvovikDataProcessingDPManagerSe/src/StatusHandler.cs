/*
 * Combines lifecycle events from a fixed number of processing components into one
 * DataProcessingStatus and raises OnStatusChanged when that status changes. Each handler passes a
 * per-phase counter to GenerateStatus, which yields a new state only once the counter reaches the
 * expected total; until then it hands back the current status. SetCurrentStatus, under a lock,
 * keeps the state from moving backward except on Reset and keeps progress from decreasing.
 * SetTotalComponents, or the constructor, must supply a positive count before events arrive, or
 * every event produces an error status. Reset starts a new run by clearing the counters, progress
 * and queued messages.
 */
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.Logging;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;

namespace Evvovik.DataProcessing.DPManagerServer
{
    /// <summary>
    /// Declaration order matters: SetCurrentStatus compares states numerically, so DP_ERROR, the
    /// last value, can only be left by a reset to DP_NOTINITIALIZED.
    /// </summary>
    public enum DPState
    {
        DP_NOTINITIALIZED 
        , DP_READY
        , DP_INITIALIZED
        , DP_PROCESSING
        , DP_DATACOMPLETE
        , DP_RELEASED
        , DP_ERROR
    }

    public struct MMFAvailable
    {
        public string Id;
        public FileType Type;
        public string FileName;
        public long Size;
        public long Offset;
    }

    /// <summary>
    /// The handler methods have event-handler signatures, so they can be subscribed directly to
    /// component events.
    /// </summary>
    public interface IStatusHandler : IDisposable
    {
        event EventHandler<DataProcessingStatus> OnStatusChanged;

        void HandleDataComplete(object sender, EventArgs args);
        void HandleError(object sender, IErrorMessage errorMessage);
        void HandleInitialized(object sender, EventArgs args);
        void HandleProgress(object sender, Double progress);
        void HandleReleased(object sender, EventArgs args);

        DataProcessingStatus GetCurrentStatus();
        void SetTotalComponents(int totalComponents);
        void Reset();
    }
    public class StatusHandler : IStatusHandler
    {
        #region Fields
        #region Public Fields
        public event EventHandler<DataProcessingStatus> OnStatusChanged;
        #endregion
        #region Private Fields
        /// <summary>
        /// Expected number of components; each phase counter below is compared against it.
        /// </summary>
        private int _totalComponents;
        private int _initComponents;
        private int _datacompleteComponents;
        private int _releaseComponents;
        /// <summary>
        /// Sum of all component progress values, each scaled by 100; for example 0.5 is stored as
        /// 50.
        /// </summary>
        private long _totalProgress;
        private ConcurrentQueue<IErrorMessage> _errorQueue;
        /// <summary>
        /// Last reported scaled progress per component, keyed by unique name or type name; only
        /// components registered by HandleInitialized are tracked.
        /// </summary>
        private ConcurrentDictionary<string, long> _componentProgress;

        private readonly ILogger _logger;
        #endregion
        #endregion

        #region Construction and destruction
        public StatusHandler() : this(0) { }

        public StatusHandler(int totalComponents)
        {
            _logger = new Logger(nameof(StatusHandler));
            _errorQueue = new ConcurrentQueue<IErrorMessage>();

            _totalComponents = totalComponents;
            _totalProgress = 0;
            // Concurrency level 3, with the expected component count as the initial capacity; the
            // parameterless constructor gives capacity 0.
            _componentProgress = new ConcurrentDictionary<string, long>(3, totalComponents);
        }

        public void Reset()
        {
            _errorQueue = new ConcurrentQueue<IErrorMessage>();

            // Uses DP_NOTINITIALIZED, the one state SetCurrentStatus accepts even when it is lower
            // than the current state, so a run in error or released can restart.
            SetCurrentStatus(DataProcessingStatus.NotInitialized());

            _initComponents = 0;
            _datacompleteComponents = 0;
            _releaseComponents = 0;
            _totalProgress = 0;
            _componentProgress = new ConcurrentDictionary<string, long>(3, _totalComponents);
        }

        public void SetTotalComponents(int totalComponents)
        {
            _totalComponents = totalComponents;
        }

        public void Dispose()
        {
            // Reset recreates both collections.
            _errorQueue = null;
            _componentProgress = null;
        }
        #endregion

        #region Pubic Methods
        public DataProcessingStatus GetCurrentStatus()
        {
            return _currentStatus;
        }
        #endregion
        #region Event Handler
        #region ProgressEvent

        /// <summary>
        /// Written only inside SetCurrentStatus; GetCurrentStatus reads it without taking the lock.
        /// </summary>
        DataProcessingStatus _currentStatus = DataProcessingStatus.NotInitialized();
        private readonly object _statusLock = new object();
        private void SetCurrentStatus(DataProcessingStatus newState)
        {
            lock (_statusLock)
            {
                var status = GetCurrentStatus();

                // Backward moves and falling progress are rejected for every state except
                // DP_NOTINITIALIZED. A late DP_INITIALIZED arriving after DP_PROCESSING is
                // dropped, and progress 0.4 after 0.6 is raised back to 0.6.
                if (newState.DPState != DPState.DP_NOTINITIALIZED)
                {
                    if (newState.DPState < status.DPState)
                    {
                        return;
                    }

                    if (newState.Progress < status.Progress)
                    {
                        newState.Progress = status.Progress;
                    }
                }

                if (!newState.Equals(status))
                {
                    _currentStatus = newState;
                    LogState(newState);
                    // Subscribers run while the lock is held, so notifications arrive one at a
                    // time and in order.
                    OnStatusChanged?.Invoke(this, newState);
                }
            }
        }
        public void HandleDataComplete(object sender, EventArgs args)
        {
            // The status becomes DP_DATACOMPLETE only when the last of _totalComponents components
            // reports.
            var state = GenerateStatus(ref _datacompleteComponents, DPState.DP_DATACOMPLETE);

            _logger.Debug($"Component {(sender as IDPComponent)?.GetUniqueName() ?? sender?.GetType().Name} _dataCompleteCount {_datacompleteComponents} _totalCount {_totalComponents}");

            SetCurrentStatus(state);
        }

        public void HandleError(object sender, IErrorMessage errorMessage)
        {
            _errorQueue.Enqueue(errorMessage);
            // A local copy of the total is incremented instead of a shared counter. With 3
            // components the copy goes 3 to 4, which is at least 3, so every error builds a full
            // status with the queued messages.
            var totalComponents = _totalComponents;
            DataProcessingStatus status;
            switch (errorMessage.Severity)
            {
                case LogLevel.ERROR:
                case LogLevel.FATAL:
                    _logger.Error($"{nameof(sender)}: {errorMessage}");
                    status = GenerateStatus(ref totalComponents, DPState.DP_ERROR);
                    break;
                default:
                    _logger.Warn($"{nameof(sender)}: {errorMessage}");
                    // Lower severities re-issue the current state, so the warning is still carried
                    // into the status messages.
                    status = GenerateStatus(ref totalComponents, _currentStatus.DPState);
                    break;
            }

            SetCurrentStatus(status);
        }

        public void HandleInitialized(object sender, EventArgs args)
        {
            try
            {
                // A null sender throws here; the empty catch keeps the initialization count going.
                // An existing entry is reset to 0.
                var key = (sender as IDPComponent)?.GetUniqueName() ?? sender.GetType().Name;
                _componentProgress.AddOrUpdate(key, 0, (key, value) => 0);
            }
            catch { }
            var status = GenerateStatus(ref _initComponents, DPState.DP_INITIALIZED);
            SetCurrentStatus(status);
        }


        public void HandleProgress(object sender, Double progress)
        {
            // The fraction is scaled to a whole number. With 3 components at 0.5, 1.0 and 0, the
            // total is 50 + 100 + 0 = 150, and GenerateStatus gives 150 / 100 / 3 = 0.5.
            var newProgress = (long)(progress * 100.0);
            var key = (sender as IDPComponent)?.GetUniqueName() ?? sender.GetType().Name;

            if (_componentProgress.TryGetValue(key, out long oldProgress))
            {
                // TryUpdate fails if another thread changed this component's value since
                // TryGetValue. The total is then left unchanged and a warning is queued instead.
                if (!_componentProgress.TryUpdate(key, newProgress, oldProgress))
                {
                    _errorQueue.Enqueue(new ErrorMessage(new ArithmeticException("Updating status for component " + key + " failed"),LogLevel.WARN));
                }
                else
                {
                    Interlocked.Add(ref _totalProgress, (newProgress - oldProgress));
                }
            }

            var totalComponents = _totalComponents;
            var status = GenerateStatus(ref totalComponents, DPState.DP_PROCESSING);
            SetCurrentStatus(status);
        }


        public void HandleReleased(object sender, EventArgs args)
        {
            var state = GenerateStatus(ref _releaseComponents, DPState.DP_RELEASED);
            SetCurrentStatus(state);
        }
        #endregion

        #region Private Methods
        private DataProcessingStatus GenerateStatus(ref int counter, DPState setState)
        {
            // With no expected count the counter is not incremented and an error status with an
            // explanatory message is returned.
            if (_totalComponents <= 0)
            {
                var status = DataProcessingStatus.Error();
                status.Messages.Add(new ErrorMessage(new DataProcessingException($"{nameof(StatusHandler)} error: Number of expected components not set"), LogLevel.ERROR));
                return status;
            }

            Interlocked.Increment(ref counter);

            // Below the threshold the current status is returned, which leaves the state as it is.
            if (counter >= _totalComponents)
            {
                var status = new DataProcessingStatus(setState);
                status.Progress = _totalProgress / 100.0f / _totalComponents;

                // Relies on LogLevel ordering: WARN and above go into the status. Any ERROR or
                // higher then forces DP_ERROR whatever state was requested.
                foreach (var message in _errorQueue.Where(msg => msg.Severity >= LogLevel.WARN))
                {
                    status.Messages.Add(message);
                }

                if (_errorQueue.Any(message => message.Severity >= LogLevel.ERROR))
                {
                    status.DPState = DPState.DP_ERROR;
                }
                return status;
            }

            return _currentStatus;
        }
        #endregion
        #endregion

        private void LogState(DataProcessingStatus state)
        {
            _logger.Info($"Status Changed : {state.DPState}, {state.Progress * 100}%");
            try
            {
                foreach (var message in state.Messages)
                {
                    // Only an exact ERROR severity goes to the error log; FATAL and all other
                    // levels are logged as warnings.
                    if (message.Severity == LogLevel.ERROR)
                    {
                        _logger.Error($"\tMessage : {message.Severity} {message.Exception} {message.AdditionalInformation}");
                    }
                    else
                    {
                        _logger.Warn($"\tMessage : {message.Severity} {message.Exception} {message.AdditionalInformation}");
                    }
                }

            }
            catch (Exception e)
            {
                _logger.Error($"Exception while parsing status messages {e}");
            }
        }
    }
}
