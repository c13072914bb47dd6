using System;
using System.Windows.Controls;
using Evvovik.DeviceManager.API.V1.Common;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Common.Controls;
using Evvovik.DeviceManager.Internal.CoreModule.Views.DeviceActionList;
using Evvovik.DeviceManager.Internal.CoreModule.Views.DeviceList;
using Properties = Evvovik.DeviceManager.CoreModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.CoreModule.WorkflowSteps
{
    /// <summary>
    /// Represents a specific step in the workflow of selecting a device action.
    /// </summary>
    public class ServiceSelectionStep : IWorkflowStep<bool>
    {
        private readonly IApplicationState _applicationState;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Remembers the mode of the last Perform(bool) so the parameterless Perform, used on
        /// re-entry, reopens the list in that mode.
        /// </summary>
        private bool _isExpertModeCache;

        /// <inheritdoc />
        public ServiceSelectionStep(IApplicationState applicationState, INavigationService navigationService)
        {
            _navigationService = navigationService;
            _applicationState = applicationState;
        }

        /// <summary>
        /// Gets or sets the icon resource key for a UI control used in a workflow step.
        /// </summary>
        /// <remarks>
        /// The icon resource key is a string value that represents the key of the
        /// icon resource to be displayed in the UI control.
        /// </remarks>
        public string IconResourceKey { get; } = DevManIconKeys.DevMan_IconDeviceAction;

        /// <summary>
        /// Gets or sets the title of the service selection step.
        /// </summary>
        /// <value>
        /// The title of the service selection step.
        /// </value>
        public string Title { get; } = Properties.Resources.Action;

        /// <inheritdoc />
        public bool CanTerminate()
        {
            return true;
        }

        /// <inheritdoc />
        public bool CanPerform()
        {
            // An action list only makes sense for an open device, so this step is unavailable
            // until a device is selected.
            return _applicationState.CurrentDevice != null;
        }

        /// <inheritdoc />
        public void Perform()
        {
            Perform(_isExpertModeCache);
        }

        /// <inheritdoc />
        public void OnTerminated()
        {
            // Do OnTerminated when leaving this step
            _applicationState.CloseCurrentDevice(false);
        }

        /// <inheritdoc />
        public bool CanPerform(bool input)
        {
            return _applicationState.CurrentDevice != null;
        }

        /// <inheritdoc />
        public void Perform(bool isExpertMode)
        {
            _isExpertModeCache = isExpertMode;
            var navigationParameters = new NavigationParameters();
            // The key is the parameter name DeviceActionListViewModel reads in OnNavigatedTo.
            navigationParameters.Add("IsExpertMode", isExpertMode);
            _navigationService.RequestNavigate<DeviceActionList>(navigationParameters);
        }
    }
}
