/*
 * Workflow step that shows a single report. The caller supplies NavigationParameters through
 * Perform(parameters), which stores them and forwards them to ShowReportView. The parameterless
 * Perform replays the stored parameters, so re-entering the step reopens the same report.
 */
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Internal.XrayModule.ShowReport;
using res = Evvovik.DeviceManager.XrayModule.Resources.Properties.Resources;

namespace Evvovik.DeviceManager.Internal.XrayModule.WorkflowSteps
{
    public class ShowReportStep : IWorkflowStep<NavigationParameters>
    {
        private readonly INavigationService _navigationService;
        private NavigationParameters _navigationParameters;

        public ShowReportStep(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public string IconResourceKey { get; } = "DevMan_IconShowReport";
        public string Title { get; } = res.Report;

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
            Perform(_navigationParameters);
        }

        public bool CanPerform(NavigationParameters input)
        {
            return true;
        }

        public void Perform(NavigationParameters parameters)
        {
            // Stored before navigating so the parameterless Perform can pass the same parameters
            // again; before any call the field holds null.
            _navigationParameters = parameters;

            _navigationService.RequestNavigate<ShowReportView>(parameters);
        }

        public void OnTerminated()
        {
        }
    }
}
