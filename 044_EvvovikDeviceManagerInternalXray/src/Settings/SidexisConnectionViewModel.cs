/*
 * Backs a settings dialog for the Sidexis server address. The user enters a host and port,
 * verifies them with the check command, and confirms with OK, which saves them to the settings
 * service. Initialization loads the stored SidexisSettings; when none are stored, it asks the
 * Sidexis adapter on a background thread for a configured server URL and fills only fields that
 * are still blank. Any edit of host or port clears the connection result, and IsConnectionOk gates
 * both the OK command and dirty tracking, so values are saved only after a successful server
 * version check. The validation attributes on the two properties call the static validators
 * further down.
 */
using Evvovik.DeviceManager.API.Internal.Sidexis;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.API.V1.Xray.Settings;
using Evvovik.DeviceManager.Common.Tools.Annotations;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Common.Tools.Threading;
using Evvovik.DeviceManager.XrayModule.Resources.Properties;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Evvovik.DeviceManager.Internal.XrayModule.Settings
{
    public class SidexisConnectionViewModel : ValidatableBase, ISettingsViewModel
    {
        private readonly ILogger _log;
        private readonly INotificationService _notificationService;
        private readonly ISettingsService _settingsService;
        private readonly ISidexisAdapter _sidexisAdapter;
        private bool _isConnectionChecking;
        private bool? _isConnectionOk;
        private bool _isDirty;
        private ModalDialogResult _modalDialogResult;
        /// <summary>
        /// Holds the last loaded or saved settings; CheckDirty compares the current fields against
        /// it, and OnSave updates it in place or creates it when nothing was loaded.
        /// </summary>
        private SidexisSettings _settingsObjects;
        private string _sidexisServerIp;
        private int? _sidexisServerPort;
        public SidexisConnectionViewModel(ILoggerFactory loggerFactory, INotificationService notificationService, ISettingsService settingsService, ISidexisAdapter sidexisAdapter)
        {
            _notificationService = notificationService;
            _settingsService = settingsService;
            _sidexisAdapter = sidexisAdapter;
            _log = loggerFactory.GetLogger(GetType());

            // The check command is disabled while a check runs, OK is enabled only after a
            // successful check, and Cancel has no condition.
            CheckConnectionCommand = new DelegateCommand(OnCheckConnection, CanCheckConnection);
            OkCommand = new DelegateCommand(OnOk, CanDoOk);
            CancelCommand = new DelegateCommand(OnCancel);
        }

        [Required(ErrorMessageResourceName = nameof(Resources.IpHostNameValidationEmpty), ErrorMessageResourceType = typeof(Resources))]
        [CustomValidation(typeof(SidexisConnectionViewModel), nameof(ValidateSidexisServerIp))]
        public string SidexisServerIp
        {
            get => _sidexisServerIp;
            set
            {
                if (SetProperty(ref _sidexisServerIp, value))
                {
                    // CheckDirty runs before the reset, and the reset runs it again through the
                    // IsConnectionOk setter, so after any edit IsDirty ends false until the next
                    // successful check.
                    CheckDirty();
                    ResetConnectionOk();
                }
            }
        }

        [Required(ErrorMessageResourceName = nameof(Resources.PortValidationInvalid), ErrorMessageResourceType = typeof(Resources))]
        [CustomValidation(typeof(SidexisConnectionViewModel), nameof(ValidateSidexisServerPort))]
        public int? SidexisServerPort
        {
            get => _sidexisServerPort; set
            {
                if (SetProperty(ref _sidexisServerPort, value))
                {
                    // Follows the same sequence as the host, so an edited port invalidates the
                    // previous check.
                    CheckDirty();
                    ResetConnectionOk();
                }
            }
        }

        public bool IsConnectionChecking
        {
            get => _isConnectionChecking;
            set => SetProperty(ref _isConnectionChecking, value);
        }

        public bool? IsConnectionOk
        {
            get => _isConnectionOk;
            set
            {
                // The return value of SetProperty isn't checked, so the command refresh and dirty
                // check below run even when the value is unchanged.
                SetProperty(ref _isConnectionOk, value);
                // OK depends on this value through CanDoOk, and CheckDirty counts changes only
                // once the connection is confirmed, so both must be refreshed here.
                OkCommand.RaiseCanExecuteChanged();
                CheckDirty();
            }
        }

        public bool IsDirty
        {
            get => _isDirty;
            set => SetProperty(ref _isDirty, value);
        }

        public DelegateCommand CancelCommand { get; }

        public DelegateCommand CheckConnectionCommand { get; }

        public DelegateCommand OkCommand { get; }

        public ModalDialogResult ModalDialogResult
        {
            get => _modalDialogResult;
            set => SetProperty(ref _modalDialogResult, value);
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            OnInitialize();
        }

        public void OnNavigatedFrom()
        {
        }

        public void OnInitialize()
        {
            _settingsObjects = _settingsService.LoadSettings<SidexisSettings>();
            // Missing or empty stored settings take the auto-detection path instead of copying
            // stored values into the fields.
            if (_settingsObjects == null || _settingsObjects.IsEmpty())
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // The adapter query runs off the UI thread under a wait cursor; ContinueWith fires
                // on any completion, so the cursor is restored through the UI dispatcher even if
                // the task faulted.
                Task.Run(() => { GetConnectionSettingsFromOptMan(); }).ContinueWith((task) => UIDispatcherContext.BeginInvoke(() => Mouse.OverrideCursor = null));
                // The fields are left for GetConnectionSettingsFromOptMan to fill asynchronously.
                return;
            }

            SidexisServerIp = _settingsObjects.SidexisServerIp;
            SidexisServerPort = _settingsObjects.SidexisServerPort;
        }

        public void OnSave()
        {
            // IsDirty is true only after a successful check with values that differ from the
            // stored ones, so OK without changes writes nothing.
            if (IsDirty)
            {
                if (_settingsObjects == null)
                {
                    _settingsObjects = new SidexisSettings();
                }

                _settingsObjects.SidexisServerIp = SidexisServerIp;

                // A blank port leaves the previously stored port in place instead of overwriting
                // it.
                if (SidexisServerPort.HasValue)
                {
                    _settingsObjects.SidexisServerPort = SidexisServerPort.Value;
                }

                try
                {
                    _settingsService.SaveSettings(_settingsObjects);
                    IsDirty = false;
                }
                catch (Exception ex)
                {
                    // Keeping IsDirty true lets a later OnSave retry; the failure is logged and
                    // shown to the user instead of propagating.
                    IsDirty = true;

                    var saveFailed = Resources.SettingsSidexisConnectionSaveFailed;
                    _log.Error(saveFailed, ex);

                    _notificationService.ShowError(saveFailed);
                }
            }
        }

        public static ValidationResult ValidateSidexisServerIp(object ipHostName, ValidationContext context)
        {
            var hostnameType = Uri.CheckHostName(ipHostName as string);
            switch (hostnameType)
            {
                case UriHostNameType.IPv4:
                case UriHostNameType.IPv6:
                case UriHostNameType.Dns:
                case UriHostNameType.Basic:
                    return ValidationResult.Success;

                case UriHostNameType.Unknown:
                default:
                    return new ValidationResult(Resources.IpHostNameValidationInvalid, new[] { nameof(SidexisServerIp) });
            }
        }

        public static ValidationResult ValidateSidexisServerPort(object ipHostName, ValidationContext context)
        {
            // A value that isn't an int becomes null here.
            int? port = ipHostName as int?;
            try
            {
                // The conversion throws OverflowException outside 0 to 65535, so 443 passes while
                // 70000 or -1 fall into the catch; a null port converts to 0 and passes, which
                // leaves the empty case to the Required attribute.
                var testPort = Convert.ToUInt16(port);

                return ValidationResult.Success;
            }
            catch
            {
                return new ValidationResult(Resources.PortValidationInvalid, new[] { nameof(SidexisServerPort) });
            }
        }

        private void GetConnectionSettingsFromOptMan()
        {
            Uri serverUrl;
            try
            {
                // Any adapter failure is logged and treated as though no configuration was found.
                serverUrl = _sidexisAdapter.GetSidexisClientConfiguredServerPath();
            }
            catch (Exception ex)
            {
                _log.Error("Could not acquire sidexis configurtion over OptMan", ex);
                serverUrl = null;
            }
            if (serverUrl != null)
            {
                // Property updates are posted to the UI dispatcher because this method runs on a
                // pool thread.
                UIDispatcherContext.BeginInvoke(() =>
                {
                    // Only blank fields are filled, so values the user typed in the meantime are
                    // kept; a port of 0 counts as blank.
                    if (string.IsNullOrEmpty(SidexisServerIp))
                    {
                        SidexisServerIp = serverUrl.Host;
                    }

                    if (SidexisServerPort is null || SidexisServerPort == 0)
                    {
                        SidexisServerPort = serverUrl.Port;
                    }
                });
                _log.Info($"OptMan found Sidexis connection settings. Host: {serverUrl.Host} Port: {serverUrl.Port}");
            }
        }

        private void ResetConnectionOk()
        {
            IsConnectionOk = null;
        }

        private void OnOk()
        {
            OnSave();
            ModalDialogResult = ModalDialogResult.Ok;
        }

        private bool CanDoOk()
        {
            return IsConnectionOk == true;
        }

        [UsedImplicitly]
        public void OnCancel()
        {
            ModalDialogResult = ModalDialogResult.Cancel;
        }

        private SidexisSettings CreateSettings()
        {
            var newSettings = new SidexisSettings
            {
                SidexisServerIp = SidexisServerIp
            };
            if (SidexisServerPort.HasValue)
            {
                newSettings.SidexisServerPort = SidexisServerPort.Value;
            }

            return newSettings;
        }

        private void CheckDirty()
        {
            // A connection that is unverified or failed never counts as a change.
            if (IsConnectionOk != true)
            {
                IsDirty = false;
                return;
            }

            var currentSettings = CreateSettings();

            // Empty current values are not marked dirty, so they are never saved.
            if (currentSettings.IsEmpty())
            {
                IsDirty = false;
                return;
            }

            if (_settingsObjects != null)
            {
                // SidexisSettings equality decides whether the verified values differ from the
                // stored ones.
                IsDirty = !currentSettings.Equals(_settingsObjects);
            }
            else
            {
                IsDirty = true;
            }
        }

        private void CommandsRaiseCanExecuteChanged()
        {
            CheckConnectionCommand?.RaiseCanExecuteChanged();
        }

        private async void OnCheckConnection()
        {
            IsConnectionChecking = true;
            // Disables the check command for the duration of the check; the finally block enables
            // it again.
            CommandsRaiseCanExecuteChanged();
            // Clearing the result also disables OK until this check finishes.
            IsConnectionOk = null;
            // Server versions at or above 4.3.2 count as compatible.
            var requiredVersion = new Version(4, 3, 2);
            try
            {
                // A missing port is sent as 0.
                IsConnectionOk = await CheckSidexisServerConnectionAsync(SidexisServerIp, SidexisServerPort ?? 0, requiredVersion);
                var localSidexisVersion = _sidexisAdapter.GetSidexisLocalVersion();
                // Only after a failed check, a local installation older than 4.3.2 adds a warning
                // that names the required version.
                if (IsConnectionOk != true && localSidexisVersion != null && localSidexisVersion < requiredVersion)
                {
                    _notificationService.ShowWarning(string.Format(Resources.SidexisConnectionDetectedLocalVersion, requiredVersion));
                    _log.Warn("Detected a local Sidexis 4 installation < version 4.3.");
                }
            }
            catch (Exception exception)
            {
                // Any exception from the server query or the local version lookup marks the
                // connection as failed and shows a version warning.
                _log.Error($"Something went wrong while connecting to Sidexis server at {SidexisServerIp}:{SidexisServerPort}", exception);
                _notificationService.ShowWarning(string.Format(Resources.SettingsSidexisConnection_WrongVersion, requiredVersion));
                IsConnectionOk = false;
            }
            finally
            {
                IsConnectionChecking = false;
                CommandsRaiseCanExecuteChanged();
            }
        }

        private bool CanCheckConnection()
        {
            return !IsConnectionChecking;
        }
        public async Task<bool> CheckSidexisServerConnectionAsync(string hostname, int port, Version minVersion)
        {
            // An empty host fails without contacting the server.
            if (string.IsNullOrEmpty(hostname))
            {
                return false;
            }

            // ConfigureAwait(false) lets the rest of this method run off the captured context; the
            // caller's own await resumes on its context before it sets any properties.
            var sidexisVersion = await _sidexisAdapter.GetSidexisServerVersion(hostname, port).ConfigureAwait(continueOnCapturedContext: false);
            _log.Info("Found Sidexis server version {version} at {host}:{port}", sidexisVersion, hostname, port);
            // The comparison is component-wise: 4.3.2 and 4.4.0 pass, while 4.3.1 fails.
            if (sidexisVersion >= minVersion)
            {
                return true;
            }

            return false;
        }
    }
}
