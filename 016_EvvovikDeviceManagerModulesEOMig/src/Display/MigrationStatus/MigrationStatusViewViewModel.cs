/*
 * Runs the migration status dialog: it loads migration statistics, runs the database migration
 * with cancellation, and shows state, messages and errors. OnNavigatedTo reads the AutoStart
 * parameter and starts Initialize without awaiting it. Initialize loads statistics and state and,
 * when AutoStart is set, executes StartMigrationCommand. OnStartMigration creates the
 * CancellationTokenSource that AbortCommand cancels. The IsMigrationRunning and IsLoading setters
 * re-query the commands, so start and abort follow the current phase. Full success closes the
 * dialog with Ok and turns startup checking off; other outcomes leave the result unset and show a
 * message or the error flag.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.MigrationChecker;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Properties;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.MigrationStatus
{
    public class MigrationStatusViewViewModel : BindableBase, IParameterizedModalDialog, INavigationAware
    {
        private readonly IDatabaseMigration _databaseMigration;
        private readonly INotificationService _notificationService;
        private readonly ISettingsService _settingsService;
        private readonly ILogger<MigrationStatusViewViewModel> _logger;
        private bool _isMigrationRunning;
        private ModalDialogResult _modalDialogResult;
        private bool _isLoading;
        /// <summary>
        /// Replaced at each start. OnAbortMigration cancels whichever source is current and does
        /// nothing before the first start.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private MigrationStatistics _migrationStatistics;
        private MigrationState _state;
        private readonly MigrationOptions _migrationOptions;
        private string _migrationMessage;
        private bool _isError;

        public MigrationStatusViewViewModel(IDatabaseMigration databaseMigration,
            INotificationService notificationService, ISettingsService settingsService,
            ILogger<MigrationStatusViewViewModel> logger)
        {
            _databaseMigration = databaseMigration;
            _notificationService = notificationService;
            _settingsService = settingsService;
            _logger = logger;
            _migrationOptions = settingsService.LoadSettings<MigrationOptions>();

            StartMigrationCommand = new AsyncCommand(OnStartMigration, CanStartMigration);
            CancelCommand = new DelegateCommand(OnCancel);
            OpenLogCommand = new DelegateCommand(OnOpenLog);
            AbortCommand = new DelegateCommand(OnAbortMigration, CanAbortMigration);
            RetryCommand = new AsyncCommand(Retry);
        }

        public AsyncCommand StartMigrationCommand { get; }

        public DelegateCommand CancelCommand { get; }

        public DelegateCommand OpenLogCommand { get; }

        public DelegateCommand AbortCommand { get; }

        public AsyncCommand RetryCommand { get; set; }

        public ModalDialogResult ModalDialogResult
        {
            get => _modalDialogResult;
            set => SetProperty(ref _modalDialogResult, value);
        }

        public bool IsMigrationRunning
        {
            get => _isMigrationRunning;
            set
            {
                SetProperty(ref _isMigrationRunning, value);
                // CanStartMigration and CanAbortMigration both read this flag, so both commands
                // are re-queried on every change.
                StartMigrationCommand.RaiseCanExecuteChanged();
                AbortCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                SetProperty(ref _isLoading, value);
                // CanStartMigration also reads IsLoading, so the start command stays disabled
                // while statistics load.
                StartMigrationCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsError
        {
            get => _isError;
            set => SetProperty(ref _isError, value);
        }

        public MigrationStatistics MigrationStatistics
        {
            get => _migrationStatistics;
            set => SetProperty(ref _migrationStatistics, value);
        }

        public MigrationState State
        {
            get => _state;
            set => SetProperty(ref _state, value);
        }

        public string MigrationMessage
        {
            get => _migrationMessage;
            set => SetProperty(ref _migrationMessage, value);
        }

        /// <summary>
        /// Reads and writes the loaded MigrationOptions directly. Every set saves the settings at
        /// once, including the set made after a successful migration.
        /// </summary>
        public bool CheckOnStartup
        {
            get => _migrationOptions.EnableMigrationChecking;
            set
            {
                _migrationOptions.EnableMigrationChecking = value;
                _settingsService.SaveSettings(_migrationOptions);
                _logger.Info("Migration checking is enabled: {enabled}", value);
                RaisePropertyChanged(nameof(CheckOnStartup));
            }
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            var autoStart = parameters.GetValue<bool>("AutoStart");
            // The task is discarded, so navigation returns at once while the statistics load.
            _ = Initialize(autoStart);
        }

        private async Task Initialize(bool autoStart)
        {
            try
            {
                //clear possible old error message
                IsError = false;

                // Together with the null statistics check, this keeps StartMigrationCommand
                // disabled until Initialize has finished loading.
                IsLoading = true;
                MigrationStatistics = await _databaseMigration.Initialize();
                State = _databaseMigration.MigrationState;
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to init migration view", ex);
                IsError = true;
            }
            finally
            {
                IsLoading = false;
            }

            // Checked only after the finally block has reset IsLoading, because CanStartMigration
            // returns false while loading.
            if (autoStart)
            {
                await StartMigrationCommand.ExecuteAsync();
            }
        }

        /// <summary>
        /// Runs initialization again without auto start, so after a failed load the user has to
        /// start the migration themselves. Initialize clears IsError first.
        /// </summary>
        private async Task Retry()
        {
            await Initialize(false);
        }

        public void OnNavigatedFrom()
        {
        }

        private async Task OnStartMigration()
        {
            _logger.Info("Starting migration");

            // Disables start and enables abort for the whole run. The finally block below resets
            // this on every exit.
            IsMigrationRunning = true;
            State = MigrationState.Running;
            // Cleared so that a message from an earlier aborted or partial run is not still shown.
            MigrationMessage = string.Empty;

            _cancellationTokenSource = new CancellationTokenSource();
            try
            {
                var result = await _databaseMigration.Start(_cancellationTokenSource.Token);

                // Only FullyMigrated counts as success. Any other returned state is shown with the
                // completed-with-errors message, and ModalDialogResult stays unset.
                if (result == MigrationState.FullyMigrated)
                {
                    ModalDialogResult = ModalDialogResult.Ok;
                    _notificationService.ShowSuccess(Resources.MigrationSuccessful);
                    // Setting the property saves EnableMigrationChecking as false, so the
                    // MigrationChecker constructor skips the check on later loads.
                    CheckOnStartup = false;
                }
                else
                {
                    State = result;
                    MigrationMessage = Resources.MigrationCompletedWithErrors;
                }
            }
            catch (OperationCanceledException)
            {
                // A cancelled run has no return value, so the state is read back from
                // _databaseMigration.
                State = _databaseMigration.MigrationState;
                MigrationMessage = Resources.MigrationAborted;
            }
            catch (Exception ex)
            {
                _logger.Error("Migration failed", ex);
                State = _databaseMigration.MigrationState;
                IsError = true;
            }
            finally
            {
                IsMigrationRunning = false;
            }
        }

        private bool CanStartMigration()
        {
            // Start is allowed only when no run is active, loading has finished and the statistics
            // report items. Null statistics, as after a failed initialization, keep it disabled.
            return !IsMigrationRunning && !IsLoading && MigrationStatistics != null &&
                   MigrationStatistics.HasItems;
        }


        private void OnCancel()
        {
            ModalDialogResult = ModalDialogResult.Cancel;
        }

        private void OnOpenLog()
        {
            // A fixed folder under the common application data directory. If it is missing, only a
            // warning is logged.
            var logFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Evvovik", "Log", "DeviceManager");
            if (!Directory.Exists(logFolder))
            {
                _logger.Warn("The log folder {logFolder} does not exist.", logFolder);
                return;
            }

            Process.Start(logFolder);
        }


        private void OnAbortMigration()
        {
            _logger.Info("Aborting migration");
            _cancellationTokenSource?.Cancel();
        }

        private bool CanAbortMigration()
        {
            return IsMigrationRunning;
        }
    }
}
