/*
 * Mirrors the application state's current device into a bindable CurrentDevice property and offers
 * a command that asks the state to close that device. The constructor subscribes to the state's
 * PropertyChanged event. When the CurrentDevice property changes, the handler logs the new device
 * and queues the copy onto the UI dispatcher, so bindings are updated from the UI thread.
 */
using System.ComponentModel;
using Evvovik.DeviceManager.API.V1.Common;
using Evvovik.DeviceManager.API.V1.Common.DeviceManagement;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Common.Tools.Threading;

namespace Evvovik.DeviceManager.Internal.CoreModule.Components.CurrentDeviceDisplay
{
    public class DeviceDisplayViewModel : BindableBase
    {
        private readonly IApplicationState _applicationState;
        private readonly ILogger _log;

        private IDevice _currentDevice;

        public DeviceDisplayViewModel(IApplicationState applicationState, ILoggerFactory loggerFactory)
        {
            _applicationState = applicationState;
            _log = loggerFactory.GetLogger(GetType());

            CloseCurrentDeviceCommand = new DelegateCommand(CloseCurrentDevice);

            // Only changes raised after construction reach this view model, so CurrentDevice stays
            // null until the state next reports a CurrentDevice change.
            applicationState.PropertyChanged += ApplicationStateChanged;
        }

        public IDevice CurrentDevice
        {
            get => _currentDevice;
            set => SetProperty(ref _currentDevice, value);
        }

        public DelegateCommand CloseCurrentDeviceCommand { get; set; }

        private void ApplicationStateChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Changes to any other property of the application state are ignored here.
            if (propertyChangedEventArgs.PropertyName == nameof(IApplicationState.CurrentDevice))
            {
                _log.Info("Setting current device {device}", _applicationState.CurrentDevice);

                // The lambda reads the state again when the dispatcher runs it. After quick
                // successive changes, the device logged and the device assigned can therefore
                // differ.
                UIDispatcherContext.BeginInvoke(() =>
                {
                    CurrentDevice = _applicationState.CurrentDevice;
                });
            }
        }

        private void CloseCurrentDevice()
        {
            _log.Debug("Closing current device over close button.");
            // The view model does not clear CurrentDevice here; its value changes only through the
            // state-change handler.
            _applicationState.CloseCurrentDevice(true);
        }
    }
}
