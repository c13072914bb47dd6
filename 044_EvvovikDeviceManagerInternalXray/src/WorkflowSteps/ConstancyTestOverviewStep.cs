/*
 * Workflow step behind the constancy test category and the start-constancytest and overdue-check
 * startup commands. Performing it navigates to ConstancyTestsOverview. It can always be entered
 * and left, because CanPerform and CanTerminate return true and termination has nothing to clean
 * up.
 */
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Common.Controls;
using Evvovik.DeviceManager.Internal.XrayModule.ConstancyTestsOverview;
using res = Evvovik.DeviceManager.XrayModule.Resources.Properties.Resources;

namespace Evvovik.DeviceManager.Internal.XrayModule.WorkflowSteps
{
    public class ConstancyTestOverviewStep : IWorkflowStep
    {
        private readonly INavigationService _navigationService;

        public ConstancyTestOverviewStep(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public string IconResourceKey { get; } = DevManIconKeys.DevMan_IconDevice;

        /// <summary>
        /// The title shown for this step is the device label resource, not the constancy test text
        /// that the category uses.
        /// </summary>
        public string Title { get; } = res.DeviceLabel;

        public bool CanTerminate()
        {
            return true;
        }

        public bool CanPerform()
        {
            return true;
        }

        public void Perform()
        {
            _navigationService.RequestNavigate<ConstancyTestsOverview.ConstancyTestsOverview>();
        }

        public void OnTerminated()
        {
        }
    }
}
