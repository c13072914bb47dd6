/*
 * Adds the quality check reports entry as a main category in the same quality assurance group as
 * ConstancyTestsCategory. Executing it runs ReportListStep through the workflow manager, and that
 * step picks either the new or the old report list view. OrderHint 110 is ten above the constancy
 * test category's 100.
 */
using Evvovik.DeviceManager.API.V1.Common.PluginServices;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Internal.XrayModule.WorkflowSteps;
using res = Evvovik.DeviceManager.XrayModule.Resources.Properties.Resources;

namespace Evvovik.DeviceManager.Internal.XrayModule.MainCategories
{
    public class QualityCheckReportsCategory : IMainCategory
    {
        private readonly IWorkflowManager _workflowManager;

        public QualityCheckReportsCategory(IWorkflowManager workflowManager)
        {
            _workflowManager = workflowManager;
        }

        public string DisplayName { get; set; } = res.QualityCheckReports;
        public string DisplayDescription { get; set; } = res.QualityCheckReportsDescription;
        public string CategoryGroup { get; set; } = res.QualityAssurance;
        public string IconResourceKey { get; set; } = "DevMan_IconReportList";
        public int OrderHint { get; set; } = 110;

        public bool RequiresServiceMode { get; set; }

        public void ExecuteMainCategory()
        {
            _workflowManager.PerformWorkflowStep<ReportListStep>();
        }
    }
}
