using Evvovik.Acquisition.Common.Defines;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.PluginServices;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.MigrationStatus;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Properties;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Startup
{
    /// <summary>
    /// Adds auto migration action to HH device connected.
    /// Intended as a substitute for migration after starting the devm from desktop in the previous workflow that is 
    /// not possible anymore after the APP-13063 change for TUSW.
    /// </summary>
    class MigrationDeviceAction : CustomDeviceAction
    {
        private readonly IDialogService _dialogService;
        private readonly IWorkflowManager _workflowManager;

        /// <summary>
        /// Offers the action only for panoramic and intraoral device types; the final true is
        /// passed to the base action.
        /// </summary>
        public MigrationDeviceAction(IDialogService dialogService, IWorkflowManager workflowManager)
            :base(new [] {DEVICE_TYPE.DT_PANORAMIC.ToString(), DEVICE_TYPE.DT_INTRAORAL.ToString()},
                Resources.OrthophosSSLDataMigration, Resources.DataMigrationDeviceActionDescription, 
                Resources.DataMigrationTooltip, "DevMan_IconReportMigration", true)
        {
            _dialogService = dialogService;
            _workflowManager = workflowManager;
            // OrderId decides where this action appears among the other device actions.
            OrderId = -60; 
        }

        public override void DeviceActionExecute()
        {
            // otherwise HH device is always temporarily shortly in workflow and might result in unpredictable behavior
            _workflowManager.GoBack();
            // The argument false is passed to ShowDialog; the migration status view opens the same
            // way from the startup command.
            _dialogService.ShowDialog<MigrationStatusView>(false);
        }
    }
}
