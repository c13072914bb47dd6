/*
 * Handles the start-reportlist startup command by running ReportListStep through the workflow
 * manager, the same step QualityCheckReportsCategory runs. Any arguments passed are ignored, and
 * ReportListStep decides which report list view opens.
 */
using System.Collections.Generic;
using Evvovik.DeviceManager.API.V1.Common.Startup;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Internal.XrayModule.WorkflowSteps;

namespace Evvovik.DeviceManager.Internal.XrayModule.Startup
{
    public class ReportListStartupCommand : IStartupCommand
    {
        private readonly IWorkflowManager _workflowManager;

        public string Command { get; set; } = "start-reportlist";

        public ReportListStartupCommand(IWorkflowManager workflowManager)
        {
            _workflowManager = workflowManager;
        }

        public void OnStartup(IEnumerable<string> args)
        {
            _workflowManager.PerformWorkflowStep<ReportListStep>();
        }
    }
}
