/*
 * Workflow step that opens the report list and chooses between two views at run time. Perform
 * reads the NewReportList configuration value, which defaults to true. It navigates to the
 * ReportListNew view when that value is set and to the older ReportList view otherwise; both views
 * are registered for navigation in XrayModule.
 */
using Evvovik.DeviceManager.API.V1.Common.Configuration;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Internal.XrayModule.ReportListNew;
using res = Evvovik.DeviceManager.XrayModule.Resources.Properties.Resources;

namespace Evvovik.DeviceManager.Internal.XrayModule.WorkflowSteps
{
    public class ReportListStep : IWorkflowStep
    {
        private readonly INavigationService _navigationService;
        private readonly IConfiguration _configuration;

        public ReportListStep(INavigationService navigationService, IConfiguration configuration)
        {
            _navigationService = navigationService;
            _configuration = configuration;
        }

        public string IconResourceKey { get; } = "DevMan_IconReportList";
        public string Title { get; } = res.ReportList;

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
            // With no NewReportList entry configured, the default of true applies, so the newer
            // view is used unless the configuration sets the value to false.
            var isV2 = _configuration.GetValue("NewReportList", true);

            if (isV2)
            {
                _navigationService.RequestNavigate<ReportListView>();
            }
            else
            {
                _navigationService.RequestNavigate<ReportList.ReportListView>();
            }
        }

        public void OnTerminated()
        {
        }
    }
}
