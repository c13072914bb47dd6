/*
 * Backs the overlay that lists the plugins' device registration actions, sorted by
 * DeviceTypeDisplayName. Picking an entry first closes the overlay by setting CloseOverlay, then
 * runs that entry's OnClick if it has one. It then publishes OnOpenDeviceList. The close command
 * only sets CloseOverlay, without publishing.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Evvovik.DeviceManager.API.Internal;
using Evvovik.DeviceManager.API.Internal.DeviceManagement;
using Evvovik.DeviceManager.API.Internal.Events;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Internal.CoreModule.Views.DeviceList.RegisterDeviceModal
{
    public class RegisterDevicesViewModel : BindableBase, IOverlayDialog
    {
        public RegisterDevicesViewModel(IPluginRegistrar pluginRegistrar, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            SelectDeviceTypeCommand = new DelegateCommand<InternalDeviceRegistrationAction>(SelectDeviceType);
            // The list is ordered and copied once at construction; actions registered later do not
            // appear in it.
            var actions = pluginRegistrar.GetDeviceRegistrationActions().OrderBy(it => it.DeviceTypeDisplayName);
            
            RegistrationActions = new ObservableCollection<InternalDeviceRegistrationAction>(actions);
            CloseCommand = new DelegateCommand(DoCloseOverlay);
        }

        public bool CloseOverlay
        {
            get => _closeOverlay;
            set => SetProperty(ref _closeOverlay, value);
        }

        public DelegateCommand<InternalDeviceRegistrationAction> SelectDeviceTypeCommand { get; }
        public ObservableCollection<InternalDeviceRegistrationAction> RegistrationActions { get; }
        public DelegateCommand CloseCommand { get; }
        private bool _closeOverlay;
        private readonly IEventAggregator _eventAggregator;

        private void SelectDeviceType(InternalDeviceRegistrationAction registrationAction)
        {
            // The overlay is closed before OnClick runs, so anything OnClick opens appears without
            // the overlay in front.
            DoCloseOverlay();

            // A null action or an action without OnClick still closes the overlay and publishes
            // the event.
            if (registrationAction?.OnClick != null)
            {
                registrationAction.OnClick();
            }

            _eventAggregator.GetEvent<OnOpenDeviceList>().Publish();
        }

        private void DoCloseOverlay()
        {
            // SetProperty raises change notification only when the value changes, so a second
            // close while the flag is already true notifies nothing.
            CloseOverlay = true;
        }
    }
}
