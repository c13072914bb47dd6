/*
 * Exposes one device action covering every device type reported by the injected
 * ISupportsPriravexDeviceAction providers. When the action runs, it steps the workflow back and
 * then opens PriravexDialog through the dialog service.
 */
using System.Collections.Generic;
using System.Linq;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.PluginServices;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Common.Controls;
using Evvovik.DeviceManager.CoreModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.CoreModule.Priravex
{
    /// <summary>
    /// Device action for all device types declared by ISupportsPriravexDeviceAction providers;
    /// types from several providers are merged into one array.
    /// </summary>
    public class PriravexDeviceAction : CustomDeviceAction
    {
        #region Constructor

        /// <summary>
        /// SelectMany flattens each provider's DeviceTypes into a single array in provider order,
        /// with duplicates kept. No providers gives an empty array. The same description resource
        /// is passed for both text arguments.
        /// </summary>
        public PriravexDeviceAction(
            IDialogService dialogService, 
            IWorkflowManager workflowManager, 
            IEnumerable<ISupportsPriravexDeviceAction> priravexDeviceTypes) : base(
            priravexDeviceTypes.SelectMany(it => it.DeviceTypes).ToArray(), 
            Resources.PriravexProductRegistration, 
            Resources.PriravexDescription, 
            Resources.PriravexDescription, 
            DevManIconKeys.DevMan_IconPriravex, 
            true)
        {
            _dialogService = dialogService;
            _workflowManager = workflowManager;
        }

        #endregion Constructor

        #region Fields

        private readonly IDialogService _dialogService;
        private readonly IWorkflowManager _workflowManager;

        #endregion Fields

        /// <summary>
        /// GoBack runs before ShowDialog, so the workflow has already left the current step when
        /// the dialog appears.
        /// </summary>
        public override void DeviceActionExecute()
        {
            _workflowManager.GoBack();
            _dialogService.ShowDialog<PriravexDialog>();
        }
    }
}
