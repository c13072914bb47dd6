/*
 * Handles the start-constancytest startup command by running ConstancyTestOverviewStep through the
 * workflow manager, which navigates to the constancy tests overview. The arguments are ignored, so
 * this gives the same entry point as ConstancyTestsCategory.
 */
using System.Collections.Generic;
using Evvovik.DeviceManager.API.V1.Common.Startup;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Internal.XrayModule.WorkflowSteps;

namespace Evvovik.DeviceManager.Internal.XrayModule.Startup
{
    public class ConstancyTestStartupCommand : IStartupCommand
    {
        private readonly IWorkflowManager _workflowManager;

        public string Command { get; set; } = "start-constancytest";

        public ConstancyTestStartupCommand(IWorkflowManager workflowManager)
        {
            _workflowManager = workflowManager;
        }

        public void OnStartup(IEnumerable<string> args)
        {
            _workflowManager.PerformWorkflowStep<ConstancyTestOverviewStep>();
        }
    }
}
