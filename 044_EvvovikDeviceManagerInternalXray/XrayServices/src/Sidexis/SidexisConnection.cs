using System;
using System.Threading;
using Evvovik.DeviceManager.API.Internal.Sidexis;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.API.V1.Xray.Connection;
using Evvovik.DeviceManager.API.V1.Xray.Settings;

namespace Evvovik.DeviceManager.Internal.XrayServicesModule.Sidexis
{
    /// <summary>
    /// Watches the SIDEXIS server of the stored SidexisSettings by asking it for its version every
    /// half minute and whenever the settings change. A server that answers is Connected; one that stops
    /// answering is Reconnecting for one more try, then Disconnected.
    /// </summary>
    public class SidexisConnection : ISidexisConnection, IDisposable
    {
        private static readonly TimeSpan CheckInterval = TimeSpan.FromSeconds(30);

        private readonly ISettingsService _settingsService;
        private readonly ISidexisAdapter _sidexisAdapter;
        private readonly ILogger _log;
        private Timer _timer;
        /// <summary>
        /// 0 or 1, swapped with Interlocked, so checks from the timer and from settings changes
        /// never overlap.
        /// </summary>
        private int _isChecking;

        public SidexisConnection(ISettingsService settingsService, ISidexisAdapter sidexisAdapter, ILoggerFactory loggerFactory)
        {
            _settingsService = settingsService;
            _sidexisAdapter = sidexisAdapter;
            _log = loggerFactory.GetLogger(GetType());
        }

        public event Action<StateChange> StateChanged;

        /// <summary>
        /// Starting Disconnected makes the first check pass through Connecting.
        /// </summary>
        public ConnectionState CurrentState { get; private set; } = ConnectionState.Disconnected;

        public void Start()
        {
            _settingsService.SubscribeSettingsChanged<SidexisSettings>(OnSidexisSettingsChanged);
            // A due time of zero runs the first check at once. Later checks follow every
            // CheckInterval.
            _timer = new Timer(_ => Check(), null, TimeSpan.Zero, CheckInterval);
        }

        public void Dispose()
        {
            _settingsService.UnsubscribeSettingsChanged<SidexisSettings>(OnSidexisSettingsChanged);
            _timer?.Dispose();
        }

        private void OnSidexisSettingsChanged(object sender, SettingsChangedEventsArgs<SidexisSettings> e)
        {
            Check();
        }

        /// <summary>
        /// Async void: runs on the timer thread; a check still running makes the next one skip.
        /// </summary>
        private async void Check()
        {
            // A call that finds a check running is dropped, not queued. The running check has
            // already loaded its settings, so a change arriving meanwhile takes effect only at the
            // next tick.
            if (Interlocked.Exchange(ref _isChecking, 1) == 1)
            {
                return;
            }

            try
            {
                var settings = _settingsService.LoadSettings<SidexisSettings>();
                // Only a Disconnected connection shows Connecting. A Reconnecting one keeps that
                // state during its retry.
                if (CurrentState == ConnectionState.Disconnected)
                {
                    SetState(ConnectionState.Connecting);
                }

                var version = await _sidexisAdapter.GetSidexisServerVersion(settings.SidexisServerIp, settings.SidexisServerPort).ConfigureAwait(false);
                if (version != null)
                {
                    SetState(ConnectionState.Connected);
                }
                else
                {
                    // Connected goes to Reconnecting on the first missed answer. Reconnecting or
                    // Connecting go to Disconnected.
                    SetState(CurrentState == ConnectionState.Connected ? ConnectionState.Reconnecting : ConnectionState.Disconnected);
                }
            }
            catch (Exception ex)
            {
                _log.Error("Checking the SIDEXIS connection failed", ex);
                // An exception goes straight to Disconnected, even from Connected, without passing
                // through Reconnecting.
                SetState(ConnectionState.Disconnected);
            }
            finally
            {
                // The flag is cleared in finally so that a failed check does not block every later
                // one.
                Interlocked.Exchange(ref _isChecking, 0);
            }
        }

        private void SetState(ConnectionState newState)
        {
            var oldState = CurrentState;
            // Unchanged states raise nothing, so repeated successful checks stay silent.
            if (oldState == newState)
            {
                return;
            }

            CurrentState = newState;
            _log.Info($"SIDEXIS connection: {oldState} -> {newState}");
            // Handlers run on whichever thread finished the check, not on a UI thread.
            StateChanged?.Invoke(new StateChange(oldState, newState));
        }
    }
}
