/*
 * Opens the migration status dialog when the startup command "start-ops-opsl-migration" is run;
 * any arguments passed to OnStartup are ignored.
 */
using System.Collections.Generic;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Startup;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.MigrationStatus;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Startup
{
    /// <summary>
    ///  Adds auto migration start per startup command
    /// </summary>
    class MigrationStartupCommand : IStartupCommand
    {
        private readonly IDialogService _dialogService;
        /// <summary>
        /// The command name has a setter, so it can be changed after construction.
        /// </summary>
        public string Command { get; set; } = "start-ops-opsl-migration";

        public MigrationStartupCommand(IDialogService dialogService) {
            _dialogService = dialogService;
        }

        public void OnStartup(IEnumerable<string> args)
        {
            _dialogService.ShowDialog<MigrationStatusView>(false);
        }
    }
}
