/*
 * Registers the constancy test entry as a main category in the quality assurance group, with its
 * display texts taken from resources. Executing the category asks the workflow manager to run
 * ConstancyTestOverviewStep, and that step navigates to the constancy tests overview. OrderHint
 * 100 sits ten below the 110 used by QualityCheckReportsCategory.
 */
using Evvovik.DeviceManager.API.V1.Common.PluginServices;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Internal.XrayModule.WorkflowSteps;
using res = Evvovik.DeviceManager.XrayModule.Resources.Properties.Resources;

namespace Evvovik.DeviceManager.Internal.XrayModule.MainCategories
{
    public class ConstancyTestsCategory : IMainCategory
    {
        private readonly IWorkflowManager _workflowManager;

        public ConstancyTestsCategory(IWorkflowManager workflowManager)
        {
            _workflowManager = workflowManager;
        }

        public string DisplayName { get; set; } = res.ConstancyTest;
        public string DisplayDescription { get; set; } = res.ConstancyTestDescription;
        public string CategoryGroup { get; set; } = res.QualityAssurance;
        public string IconResourceKey { get; set; } = "DevMan_IconConstancyTest";
        public int OrderHint { get; set; } = 100;

        public bool RequiresServiceMode { get; set; }

        public void ExecuteMainCategory()
        {
            _workflowManager.PerformWorkflowStep<ConstancyTestOverviewStep>();
        }
    }
}
