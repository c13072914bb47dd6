/*
 * Samples the current process's working set and the progress of each component reported by the
 * status handler on a background task, logging every sample until cancelled. Start launches the
 * loop, Cancel requests a stop and waits for it, and Dispose cancels a running loop before
 * releasing the task and token source. Both message kinds carry the same counter value per pass,
 * so the log can be paired up again afterwards. _running is set by Start and cleared by the worker
 * when it ends.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Server.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DataProcessing.Tools.ResourceMonitor
{
    public class ResourceMonitor : IDisposable
    {
        public ResourceMonitor(IDPStatusHandler statusHandler)
        {
            MonitorName = "ResourceMonitor";
            _logger = new Logger(MonitorName);
            _statusHandler = statusHandler;
            _cts = new CancellationTokenSource();
            _running = false;
            _cnt = 0;
            // Delay in milliseconds between passes; it is read on each pass, so a change applies
            // from the next wait.
            SleepingTimeMS = 500;
        }

        #region Public Properties

        public string MonitorName { get; private set; }
        public int SleepingTimeMS { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Cancel running resource monitor
        /// </summary>
        public void Cancel()
        {
            // Throws when no loop is running, including when the worker already ended by itself
            // after an exception.
            if (!IsRunning()) throw new DataProcessingException("Cancel request but ResourceMonitor not running");
            _cts.Cancel();
            // Wait blocks until the loop sees the cancellation, at its next check or as soon as
            // the pending wait returns.
            if (!_worker.IsCompleted)
            {
                _logger.Info("Cancel: Waiting for worker.");
                _worker.Wait();
                _logger.Info("Cancel: Waiting for worker completed.");
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public bool IsRunning() { return _running; }

        public void Start()
        {
            if (IsRunning()) throw new DataProcessingException("ResourceMonitor already running");

            // _running is set before the task starts, so a second Start straight after throws
            // instead of launching a second worker.
            _running = true;
            var cancelToken = _cts.Token;
            _worker = Task.Run(() => StartTask(cancelToken));
        }

        #endregion

        #region Protected Methods

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A running loop is stopped and awaited first, so the task and token source are
                // not released while the worker still uses them.
                if (IsRunning())
                {
                    _logger.Warn("Dispose: still running");
                    Cancel();
                }

                MiscStaticTools.SafeDispose(ref _worker);
                MiscStaticTools.SafeDispose(ref _cts);
            }
        }

        #endregion

        #region Private Methods

        private void StartTask(CancellationToken cancelToken)
        {
            try
            {
                while (!cancelToken.IsCancellationRequested)
                {
                    var bytes = Process.GetCurrentProcess().WorkingSet64;
                    _logger.Info("total cnt {0} total {1}", _cnt, bytes);

                    // An exception from the status handler leaves the loop and is logged below,
                    // ending the sampling.
                    var data = _statusHandler.GetDetailedStatusList();
                    foreach (var component in data)
                    {
                        _logger.Info("component cnt {0} {1} {2}", _cnt, component.Component.GetUniqueName(),
                                     component.Progress);
                    }

                    // The counter rises once per pass, after all messages, so every line of one
                    // pass shares a value.
                    _cnt++;
                    // Waiting on the token's handle returns early on cancellation, so a stop does
                    // not wait out the full SleepingTimeMS.
                    cancelToken.WaitHandle.WaitOne(SleepingTimeMS);
                }
            }
            catch (Exception e)
            {
                // no further possibilities, no UI for writing the exception would be available in case of error
                _logger.Error("StartTask: Exception \"{0}\"", e);
            }
            finally
            {
                // Cleared on every exit path, so IsRunning turns false whether the loop was
                // cancelled or failed.
                _running = false;
            }
        }

        #endregion

        #region Private Properties

        private long _cnt;
        private CancellationTokenSource _cts;
        private Logger _logger;
        private bool _running;
        private readonly IDPStatusHandler _statusHandler;
        private Task _worker;

        #endregion
    }
}
