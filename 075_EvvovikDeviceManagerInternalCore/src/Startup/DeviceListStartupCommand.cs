/*
 * Startup command matched by the token "start-devicelist". It ignores its arguments and starts the
 * workflow at DeviceSelectionStep, passing true as that step's parameter.
 */
using System.Collections.Generic;
using Evvovik.DeviceManager.API.V1.Common.Startup;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Internal.CoreModule.WorkflowSteps;

namespace Evvovik.DeviceManager.Internal.CoreModule.Startup
{
    public class DeviceListStartupCommand : IStartupCommand
    {
        /// <summary>
        /// StartupManager picks this command when this string exactly equals the parsed command,
        /// with case counting.
        /// </summary>
        public string Command { get; set; } = "start-devicelist";
        
        #region Constructor

        public DeviceListStartupCommand(IWorkflowManager workflowManager)
        {
            _workflowManager = workflowManager;
        }

        #endregion Constructor

        public void OnStartup(IEnumerable<string> args)
        {
            // The args passed in by StartupManager are not read.
            _workflowManager.PerformWorkflowStep<DeviceSelectionStep, bool>(true);
        }

        #region Fields

        private readonly IWorkflowManager _workflowManager;

        #endregion Fields
    }
}
