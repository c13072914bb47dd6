/*
 * Checks whether a migration is needed and reports the outcome through ModalDialogResult. The
 * constructor loads MigrationOptions and starts Initialize without awaiting it. Initialize runs
 * CheckMigration, which calls IsMigrationRequired. If a migration is needed, the result stays
 * unset until YesCommand or NoCommand chooses one. If nothing needs migrating, checking is
 * switched off in the saved settings and the result is No; if the check throws, a warning is shown
 * and the result is Cancel.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.DataFetcher;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Extensions;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Properties;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.MigrationChecker
{
    public class MigrationCheckerViewModel : BindableBase, IModalDialog
    {
        private readonly ILogger<MigrationCheckerViewModel> _logger;
        private readonly INotificationService _notificationService;
        private readonly IDeviceDataFetcher _deviceDataFetcher;
        private readonly ISettingsService _settingsService;
        private readonly MigrationOptions _migrationOptions;
        private readonly IQualityCheckReportService _qualityCheckReportService;
        private bool _isLoading;
        private ModalDialogResult _modalDialogResult;

        public MigrationCheckerViewModel(ILogger<MigrationCheckerViewModel> logger,
            INotificationService notificationService,
            IDeviceDataFetcher deviceDataFetcher,
            ISettingsService settingsService,
            IQualityCheckReportService qualityCheckReportService)
        {
            _logger = logger;
            _notificationService = notificationService;
            _deviceDataFetcher = deviceDataFetcher;
            _settingsService = settingsService;
            // DisableMigrationInOptions changes and saves this same loaded instance.
            _migrationOptions = settingsService.LoadSettings<MigrationOptions>();
            _qualityCheckReportService = qualityCheckReportService;
            YesCommand = new DelegateCommand(YesCommandExecute);
            NoCommand = new DelegateCommand(NoCommandExecute);
            // Called last, so the commands and fields exist before the check starts setting
            // properties. The task is not awaited, so the constructor returns while the check may
            // still be running, and failures show up only through Initialize's catch.
            Initialize();
        }

        /// <summary>
        /// Ends as Ok from YesCommand, No from NoCommand or when nothing needs migrating, and
        /// Cancel when the check fails.
        /// </summary>
        public ModalDialogResult ModalDialogResult
        {
            get => _modalDialogResult;
            set => SetProperty(ref _modalDialogResult, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public DelegateCommand YesCommand { get; set; }

        public DelegateCommand NoCommand { get; set; }

        private async Task Initialize()
        {
            try
            {
                await CheckMigration();
            }
            catch (Exception ex)
            {
                // Any failure while fetching devices or quality checks ends here. Closing with
                // Cancel instead of No skips DisableMigrationInOptions, so EnableMigrationChecking
                // keeps its value.
                _logger.Error("Something went wrong while determining migration states.", ex);
                _notificationService.ShowWarning(Resources.MigrationCheck_FailedMessage);
                ModalDialogResult = ModalDialogResult.Cancel;
            }
        }

        private async Task CheckMigration()
        {
            var migrationRequired = await IsMigrationRequired();
            // Returning here leaves ModalDialogResult unset, so the user's answer comes from
            // YesCommand or NoCommand.
            if (migrationRequired)
            {
                _logger.Info("A migration required. Showing migration text.");
                return;
            }

            _logger.Info("No migration required");
            // Reached only when nothing needs migrating, so the startup check is turned off before
            // the result is set to No.
            DisableMigrationInOptions();
            ModalDialogResult = ModalDialogResult.No;
        }


        /// <summary>
        /// Returns true as soon as one device fails IsMigrated() or one quality check of any device
        /// has a null Standard; otherwise it returns false. Devices are checked first, so quality
        /// checks are queried, one device at a time, only when every device reports migrated.
        /// </summary>
        public async Task<bool> IsMigrationRequired()
        {
            var sw = Stopwatch.StartNew();

            try
            {
                IsLoading = true;
                // Started before the fetch, so on the false path the method takes at least about
                // 2.5 seconds in total. A fetch slower than that adds no extra wait. The true
                // paths return without awaiting it.
                var delayTask = Task.Delay(2500);
                var devices = await _deviceDataFetcher.GetDevices().ConfigureAwait(false);
                var hasUnmigratedDevices = devices.Any(it => !it.IsMigrated());
                if (hasUnmigratedDevices)
                {
                    _logger.Info("Found devices that need to be migrated");
                    return true;
                }

                foreach (var deviceInfo in devices)
                {
                    var qualityChecks =
                        await _qualityCheckReportService.GetQualityChecksAsync(true,
                            deviceId: deviceInfo.Guid).ConfigureAwait(false);
                    // A device whose query returns no list is treated as having nothing to
                    // migrate.
                    if (qualityChecks == null)
                    {
                        continue;
                    }

                    if (qualityChecks.Any(it => it.Standard == null))
                    {
                        _logger.Info("Found unmigrated Quality Checks for device {deviceInfo}", deviceInfo);
                        return true;
                    }
                }

                await delayTask;
                _logger.Info("Found no un-migrated items.");
                return false;
            }
            finally
            {
                // Runs on every exit, including the early returns and exceptions, so IsLoading is
                // reset each time.
                _logger.Debug("Took {ellapsed}ms to determine migration state.", sw.ElapsedMilliseconds);
                IsLoading = false;
            }
        }

        private void NoCommandExecute()
        {
            ModalDialogResult = ModalDialogResult.No;
        }

        private void DisableMigrationInOptions()
        {
            _migrationOptions.EnableMigrationChecking = false;
            _settingsService.SaveSettings(_migrationOptions);
            _logger.Info("Migration checking disabled in settings.");
        }

        private void YesCommandExecute()
        {
            ModalDialogResult = ModalDialogResult.Ok;
        }
    }
}
