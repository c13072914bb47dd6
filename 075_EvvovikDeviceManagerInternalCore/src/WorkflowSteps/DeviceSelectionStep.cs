using Evvovik.DeviceManager.API.V1.Common;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Common.Controls;
using Evvovik.DeviceManager.Internal.CoreModule.Views.DeviceList;
using Properties = Evvovik.DeviceManager.CoreModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.CoreModule.WorkflowSteps
{
    /// <summary>
    /// Represents the DeviceSelectionStep in the application workflow.
    /// Implements the IWorkflowStep interface.
    /// Provides functionality for navigating to the DeviceList and selecting a device.
    /// </summary>
    public class DeviceSelectionStep : IWorkflowStep<bool>
    {
        private readonly INavigationService _navigationService;
        private readonly IApplicationState _applicationState;
        /// <summary>
        /// Remembers the mode of the last Perform(bool) so the parameterless CanPerform and
        /// Perform, used on re-entry, repeat it; starts as false, the normal mode.
        /// </summary>
        private bool _expertModeCache;

        /// <inheritdoc />
        public DeviceSelectionStep(INavigationService navigationService, IApplicationState applicationState)
        {
            _navigationService = navigationService;
            _applicationState = applicationState;
        }

        /// <summary>
        /// Gets or sets the icon resource key for the device selection step. Typically this is the uri of the controls icon, eg. an svg.
        /// </summary>
        public string IconResourceKey { get; set; } = null!;

        /// <summary>
        /// Gets or sets the title of the device selection step.
        /// </summary>
        public string Title { get; set; } = null!;

        /// <inheritdoc />
        public bool CanTerminate()
        {
            return true;
        }

        /// <inheritdoc />
        public bool CanPerform()
        {
            // Delegates to the overload with the cached mode, so re-entry needs service mode only
            // if expert mode was last requested.
            return CanPerform(_expertModeCache);
        }

        /// <inheritdoc />
        public void Perform()
        {
            Perform(_expertModeCache);
        }

        /// <inheritdoc />
        public bool CanPerform(bool expertModeRequested)
        {
            // Normal mode is always allowed; expert mode needs service mode. E.g. requested true
            // with IsInServiceMode false gives false.
            return expertModeRequested && _applicationState.IsInServiceMode || expertModeRequested == false;
        }

        /// <inheritdoc />
        public void Perform(bool expertModeRequested)
        {
            // Cached before navigating so a later parameterless Perform restores the same mode.
            _expertModeCache = expertModeRequested;
            // The expert title format is given "\n" as its argument, so that title spans two
            // lines.
            Title = expertModeRequested == false ? Properties.Resources.DeviceControlCenter : string.Format(Properties.Resources.DeviceControlCenter_ExpertTitle, "\n");
            IconResourceKey = expertModeRequested == false ? DevManIconKeys.DevMan_IconDeviceControlCenter : DevManIconKeys.DevMan_IconSecuredControlCenter;
            // The key is the view model property name, so renaming
            // DeviceListViewModel.IsExpertMode changes the parameter the list reads.
            var navigationParameters = new NavigationParameters {{nameof(DeviceListViewModel.IsExpertMode), expertModeRequested}};
            _navigationService.RequestNavigate<DeviceList>(navigationParameters);
        }

        /// <inheritdoc />
        public void OnTerminated()
        {
            // Work to be done when this step is left
        }
    }
}
