/*
 * Decides at startup, once the connection is up, whether to run the migration, by chaining two
 * dialogs. The constructor reads MigrationOptions and acts only when checking is enabled. It
 * handles migration at once if the connection is Connected; otherwise it subscribes to
 * StateChanged and waits. HandleMigration shows the checker dialog and, if that returns Ok, opens
 * the status dialog with AutoStart set to true. A static flag limits this to one run across all
 * instances.
 */
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.API.V1.Xray.Connection;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.MigrationChecker;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.MigrationStatus;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule
{
    internal class MigrationChecker
    {
        private readonly ISidexisConnection _sidexisConnection;
        private readonly ILogger<MigrationChecker> _logger;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Static, so another instance or a later connection does not show the dialogs again. It is
        /// set even when the checker dialog does not return Ok.
        /// </summary>
        private static bool _migrationHandled;

        public MigrationChecker(ISidexisConnection sidexisConnection, ILogger<MigrationChecker> logger,
            ISettingsService settingsService, IDialogService dialogService)
        {
            _sidexisConnection = sidexisConnection;
            _logger = logger;
            _dialogService = dialogService;

            var options = settingsService.LoadSettings<MigrationOptions>();
            if (options.EnableMigrationChecking)
            {
                _logger.Info("starting migration check");
                HookUpMigrationChecking();
            }
            else
            {
                _logger.Info("Skipping migration check");
            }
        }

        private void HookUpMigrationChecking()
        {
            //Delay if the connection is not jet established
            if (_sidexisConnection.CurrentState == ConnectionState.Connected)
            {
                HandleMigration();
                return;
            }

            // Reached when the connection was not Connected at construction. The handler waits for
            // the first change into Connected.
            _sidexisConnection.StateChanged += SidexisConnectionOnStateChanged;
        }

        private void SidexisConnectionOnStateChanged(StateChange stateChange)
        {
            if (stateChange.NewState != ConnectionState.Connected)
            {
                return;
            }

            HandleMigration();
            // Unsubscribed only after a change into Connected, so earlier state changes leave the
            // handler attached. The unsubscribe runs after HandleMigration returns.
            _sidexisConnection.StateChanged -= SidexisConnectionOnStateChanged;
        }

        private void HandleMigration()
        {
            if (_migrationHandled)
            {
                _logger.Info("Already handled migration checking. Aborting now...");
                return;
            }

            if (ShouldTriggerMigration())
            {
                _dialogService.ShowDialog<MigrationStatusView>(new NavigationParameters
                {
                    {"AutoStart", true}
                }, false);
            }

            _migrationHandled = true;
        }

        private bool ShouldTriggerMigration()
        {
            var dialogResult = _dialogService.ShowDialog<MigrationCheckerView>(false);

            // Only an Ok result starts the migration. In MigrationCheckerViewModel, Ok is set only
            // by YesCommand.
            return dialogResult.Equals(ModalDialogResult.Ok);
        }
    }
}
