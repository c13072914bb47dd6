using Prism.Regions;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Common.Controls;
using Evvovik.DeviceManager.Internal.CoreModule.Views.Home;
using Properties = Evvovik.DeviceManager.CoreModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.CoreModule.WorkflowSteps
{
    /// <summary>
    /// Represents the HomeStep in the application workflow.
    /// Implements the IWorkflowStep interface.
    /// Provides functionality for navigating to the HomeView.
    /// </summary>
    public class HomeStep : IWorkflowStep
    {
        /// <summary>
        /// Stateless step: it can always be entered and left, and performing it only navigates to
        /// HomeView.
        /// </summary>
        private readonly INavigationService _navigationService;

        /// <summary>
        /// Gets the IconResourceKey for the GenericMenuButton.
        /// The IconResourceKey is a string value representing the key used to retrieve the associated icon resource.
        /// </summary>
        public string IconResourceKey { get; } = "UIControls_IconHome";

        /// <summary>
        /// Gets or sets the title of a workflow step.
        /// </summary>
        /// <value>
        /// The title of the workflow step.
        /// </value>
        public string Title { get; } = Properties.Resources.HomePageTitle;

        /// <inheritdoc />
        public HomeStep(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        /// <inheritdoc />
        public bool CanTerminate()
        {
            return true;
        }

        /// <inheritdoc />
        public bool CanPerform()
        {
            return true;
        }

        /// <inheritdoc />
        public void Perform()
        {
            _navigationService.RequestNavigate<HomeView>();
        }

        /// <inheritdoc />
        public void OnTerminated()
        {
            // Work to be done when this step is left
        }
    }
}
