/*
 * Two main-category entries that both open the device selection workflow step. They differ only in
 * display texts, icon, sort hint, default service-mode requirement and the flag passed to that
 * step. DeviceControlCenter passes false, sorts at 1000 and does not require service mode by
 * default. SecuredDeviceControlCenter passes true, sorts after it at 1100 and requires service
 * mode by default. Each entry holds only the injected workflow manager, and ExecuteMainCategory
 * hands control to it.
 */
using System.ComponentModel;
using Evvovik.DeviceManager.API.V1.Common.PluginServices;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Common.Controls;
using Evvovik.DeviceManager.CoreModule.Resources.Properties;
using Evvovik.DeviceManager.Internal.CoreModule.WorkflowSteps;

namespace Evvovik.DeviceManager.Internal.CoreModule.MainCategories
{
    public class DeviceControlCenter : IMainCategory
    {
        private readonly IWorkflowManager _workflowManager;

        public string DisplayName { get; set; } = Resources.DeviceControlCenter;
        public string DisplayDescription { get; set; } = Resources.DeviceControlCenter_Description;
        public string CategoryGroup { get; set; } = Resources.ServiceTitle;
        public string IconResourceKey { get; set; } = DevManIconKeys.DevMan_IconDeviceControlCenter;
        public int OrderHint { get; set; } = 1000;

        public DeviceControlCenter(IWorkflowManager workflowManager)
        {
            _workflowManager = workflowManager;
        }

        public bool RequiresServiceMode { get; set; }

        public void ExecuteMainCategory()
        {
            // Runs the device selection step with false, the value that separates this entry from
            // the secured one.
            _workflowManager.PerformWorkflowStep<DeviceSelectionStep, bool>(false);
        }
    }

    public class SecuredDeviceControlCenter : IMainCategory
    {
        private readonly IWorkflowManager _workflowManager;

        /// <summary>
        /// The expert title is a format string whose single placeholder is filled with an empty
        /// string here.
        /// </summary>
        public string DisplayName { get; set; } =
            string.Format(Resources.DeviceControlCenter_ExpertTitle, "");

        public string DisplayDescription { get; set; } = Resources.DeviceControlCenter_ExpertDescription;
        public string CategoryGroup { get; set; } = Resources.ServiceTitle;
        public string IconResourceKey { get; set; } = DevManIconKeys.DevMan_IconSecuredControlCenter;
        public int OrderHint { get; set; } = 1100;

        public SecuredDeviceControlCenter(IWorkflowManager workflowManager)
        {
            _workflowManager = workflowManager;
        }

        public bool RequiresServiceMode { get; set; } = true;

        public void ExecuteMainCategory()
        {
            // Same step as the plain control center but with true.
            _workflowManager.PerformWorkflowStep<DeviceSelectionStep, bool>(true);
        }
    }
}
