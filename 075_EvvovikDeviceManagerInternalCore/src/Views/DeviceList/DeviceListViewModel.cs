/*
 * View model for the device list. It mirrors the device registrar's collection into a local
 * ObservableCollection and exposes it as a grouped, sorted and optionally filtered
 * ICollectionView. Registrar change events are applied incrementally through the UI dispatcher
 * context. Commands let the user pick a device, which sets the current device and advances to
 * ServiceSelectionStep. They also toggle a delete mode, delete a device through a plugin-supplied
 * async or sync action, and open the registration overlay. Delete mode and the bound-devices
 * filter are reset on every navigation to the view.
 */
using Evvovik.DeviceManager.API.Internal;
using Evvovik.DeviceManager.API.Internal.DeviceManagement;
using Evvovik.DeviceManager.API.Internal.Events;
using Evvovik.DeviceManager.API.V1.Common;
using Evvovik.DeviceManager.API.V1.Common.DeviceManagement;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.PluginServices;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.CoreModule.Resources.Properties;
using Evvovik.DeviceManager.Internal.CoreModule.Views.DeviceList.RegisterDeviceModal;
using Evvovik.DeviceManager.Internal.CoreModule.WorkflowSteps;
using Evvovik.DeviceManager.Common.Tools.Threading;

namespace Evvovik.DeviceManager.Internal.CoreModule.Views.DeviceList
{
    public class DeviceListViewModel : BindableBase, INavigationAware, IKeepAlive
    {
        public bool KeepAlive { get; } = true;

        #region Constructor

        public DeviceListViewModel(
            IWorkflowManager workflowManager, 
            IApplicationState applicationState, 
            IDialogService dialogService, 
            IPluginRegistrar pluginRegistrar, 
            ILoggerFactory loggerFactory, 
            IOverlayService overlayService, 
            IDeviceRegistrarInternal deviceRegistrar, 
            IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _deviceRegistrar = deviceRegistrar;
            _log = loggerFactory.GetLogger(GetType());
            _pluginRegistrar = pluginRegistrar;
            _overlayService = overlayService;
            _dialogService = dialogService;
            _applicationState = applicationState;
            _workflowManager = workflowManager;

            // InitDevices must run before the CollectionChanged subscription below, so
            // ReloadDevices never sees a null DevicesSource or Devices.
            InitDevices();
            
            SelectDeviceCommand = new DelegateCommand<IDevice>(SelectDevice, CanSelectDevice);
            DeleteDeviceCommand = new DelegateCommand<IDevice>(DeleteDevice);
            ToggleDeleteModeCommand = new DelegateCommand(ToggleDeleteMode, CanToggleDeleteMode);
            RegisterDeviceCommand = new DelegateCommand(RegisterDevice, CanRegisterDevice);
            BackCommand = new DelegateCommand(GoBack);

            // The subscription is made last, after the commands exist, because ReloadDevices
            // raises CanExecuteChanged on them.
            deviceRegistrar.CollectionChanged += DevicesOnCollectionChanged;
        }

        #endregion Constructor

        #region Fields

        private readonly IApplicationState _applicationState;
        private readonly IDeviceRegistrarInternal _deviceRegistrar;
        private readonly IDialogService _dialogService;
        private readonly IEventAggregator _eventAggregator;
        private readonly ILogger _log;
        private readonly IPluginRegistrar _pluginRegistrar;
        private readonly IOverlayService _overlayService;
        private readonly IWorkflowManager _workflowManager;
        private ObservableCollection<IDevice> _devicesSource;
        private bool _isDeleteMode;
        private bool _isLoading;
        private bool _isExpertMode;
        private bool _showOnlyBoundDevices;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Local copy of the registrar's devices; it changes only through InitDevices and
        /// ReloadDevices.
        /// </summary>
        private ObservableCollection<IDevice> DevicesSource
        {
            get => _devicesSource;
            set => SetProperty(ref _devicesSource, value);
        }

        /// <summary>
        /// Default collection view over DevicesSource, grouped by Location, sorted by Location then
        /// DisplayName, and filtered by IsDeviceVisibleOnThisMachine.
        /// </summary>
        public ICollectionView Devices { get; set; }

        public bool IsDeleteMode
        {
            get => _isDeleteMode;
            set
            {
                // Selection and registration are re-evaluated on every set, even when the value
                // does not change.
                SetProperty(ref _isDeleteMode, value);
                SelectDeviceCommand.RaiseCanExecuteChanged();
                RegisterDeviceCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public bool IsExpertMode
        {
            get => _isExpertMode;
            set => SetProperty(ref _isExpertMode, value);
        }

        public bool ShowOnlyBoundDevices
        {
            get => _showOnlyBoundDevices;
            set
            {
                // Refresh runs only when the value actually changes, because the filter reads this
                // flag.
                if (SetProperty(ref _showOnlyBoundDevices, value))
                {
                    Devices.Refresh();
                }
            }
        }

        #endregion Properties

        #region Commands

        public DelegateCommand<IDevice> SelectDeviceCommand { get; }
        public DelegateCommand<IDevice> DeleteDeviceCommand { get; }
        public DelegateCommand ToggleDeleteModeCommand { get; }
        public DelegateCommand RegisterDeviceCommand { get; }
        public DelegateCommand BackCommand { get; }

        #endregion Commands

        #region INavigationAware

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            _log.Info("Opened device list");
            // Publishes OnOpenDeviceList on every arrival at this view.
            _eventAggregator.GetEvent<OnOpenDeviceList>().Publish();

            
            // The guard avoids re-raising CanExecuteChanged when delete mode is already off.
            if (IsDeleteMode)
                IsDeleteMode = false;
            
            ShowOnlyBoundDevices = false;

            // A missing or non-bool IsExpertMode parameter falls back to false and logs a warning.
            if (parameters.TryGetValue(@"IsExpertMode", out bool value))
            {
                IsExpertMode = value;
            }
            else
            {
                _log.Warn(@"Could not get navigation parameter 'IsExpertMode'. Assuming no expert mode now.");
                IsExpertMode = false;
            }
        }

        public void OnNavigatedFrom()
        {
            _log.Info(@"Leaving device list");
        }

        #endregion INavigationAware

        #region Methods

        private void SelectDevice(IDevice device)
        {
            _log.Info($@"Selected device {device.DisplayName} ({device.Uid})");

            // The callback runs DeviceSelectionStep whenever the application state invokes it.
            // Afterwards the workflow moves to ServiceSelectionStep with the current expert-mode
            // flag.
            _applicationState.SetCurrentDevice(device, () =>
            {
                _workflowManager.PerformWorkflowStep<DeviceSelectionStep>();
            });

            _workflowManager.PerformWorkflowStep<ServiceSelectionStep, bool >(IsExpertMode);
        }

        /// <summary>
        /// The device argument is ignored; selection is disabled for all devices while in delete
        /// mode.
        /// </summary>
        private bool CanSelectDevice(IDevice device)
        {
            return IsDeleteMode == false;
        }

        /// <summary>
        /// async void: runs only after a Yes in the confirmation dialog. An async delete action
        /// whose DeviceTypes contains the device's type is preferred; otherwise the first matching
        /// sync action is used. When neither exists, an error is logged and the method returns
        /// while delete mode stays on. Exceptions from either action are logged and swallowed, so
        /// the steps after them run whether or not deletion succeeded.
        /// </summary>
        private async void DeleteDevice(IDevice device)
        {
            if (_dialogService.ShowDefaultDialog(string.Format(Resources.DeviceList_DeleteDevice_Message, device.DisplayName, device.Location),
                    Resources.DeviceList_DeleteDevice_Title, DialogButton.YesNo, DialogIcon.Question, DialogDefaultButton.Button1) == ModalDialogResult.Yes)
            {
                var asyncDeleteDeviceAction =
                    _pluginRegistrar.GetAsyncDeleteDeviceActions().FirstOrDefault(devices => devices.DeviceTypes.Contains(device.DeviceType));

                if (asyncDeleteDeviceAction == null)
                {
                    var deviceDeregistrationAction =
                        _pluginRegistrar.GetSyncDeleteDeviceActions().FirstOrDefault(devices => devices.DeviceTypes.Contains(device.DeviceType));

                    if (deviceDeregistrationAction == null)
                    {
                        _log.Error($@"Could not find a device deregistration action for the device type.");
                        return;
                    }

                    try
                    {
                        deviceDeregistrationAction.UnregisterDevice(device);
                    }
                    catch (Exception e)
                    {
                        _log.Error($"Could not delete device {device.DisplayName} | {device.DeviceType} | {device.Location}", e);
                    }
                }
                else
                {
                    try
                    {
                        // Setting IsLoading inside try lets the finally block clear it even when
                        // DeleteDevice throws.
                        IsLoading = true;
                        await asyncDeleteDeviceAction.DeleteDevice(device);
                    }
                    catch (Exception e)
                    {
                        _log.Error($"Could not delete device {device.DisplayName} | {device.DeviceType} | {device.Location}", e);
                    }
                    finally
                    {
                        IsLoading = false;
                    }
                }

                _log.Info($@"Unregistiering device {device.DisplayName} | {device.DeviceType} | {device.Location}");
                // OnOpenDeviceList is published after the deletion attempt as well as on
                // navigation.
                _eventAggregator.GetEvent<OnOpenDeviceList>().Publish();

                // This flips the flag instead of clearing it, so it ends delete mode when the
                // delete was started from it.
                ToggleDeleteMode();
            }
        }
        
        private void ToggleDeleteMode()
        {
            IsDeleteMode = !IsDeleteMode;
            _log.Debug($@"Delete mode toggled. IsInDeleteMode: {IsDeleteMode}");
        }

        private bool CanToggleDeleteMode()
        {
            // Delete mode can only be toggled while at least one device is listed.
            return DevicesSource != null && DevicesSource.Any();
        }

        private void RegisterDevice()
        {
            _overlayService.ShowOverlay<RegisterDevicesView>();
        }

        private bool CanRegisterDevice()
        {
            // Registration stays enabled outside delete mode, and also inside it when the list is
            // empty. With IsDeleteMode true and no devices, it returns true.
            return IsDeleteMode == false || DevicesSource.Any() == false;
        }

        private void InitDevices()
        {
            var devices = _deviceRegistrar.GetDevices();

            // A snapshot of the registrar's devices; later changes arrive only through
            // DevicesOnCollectionChanged.
            DevicesSource = new ObservableCollection<IDevice>(devices);

            // GetDefaultView returns the view shared for this collection instance, so groups,
            // sorts and filter attach to the view the UI binds to.
            Devices = CollectionViewSource.GetDefaultView(DevicesSource);
            Devices.GroupDescriptions.Add(new PropertyGroupDescription(@"Location"));
            Devices.SortDescriptions.Add(new SortDescription(@"Location", ListSortDirection.Ascending));
            Devices.SortDescriptions.Add(new SortDescription(@"DisplayName", ListSortDirection.Ascending));
            Devices.Filter = IsDeviceVisibleOnThisMachine;
        }
        
        private void DevicesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // The registrar's event is applied through UIDispatcherContext.Invoke instead of on
            // the raising thread.
            UIDispatcherContext.Invoke(() =>
            {
                ReloadDevices(notifyCollectionChangedEventArgs);
            });
        }

        /// <summary>
        /// Applies a single change to DevicesSource. Remove matches by Uid. Add appends. Replace
        /// removes old items by equality and inserts each new item at the index where the last old
        /// item was found. Replacing B with X,Y in [A,B,C] gives index 1, then [A,C], then [A,X,C],
        /// then [A,Y,X,C]. An old item that is not found yields -1, so the new items are appended.
        /// Move and Reset leave DevicesSource unchanged; only the steps from the refresh onward
        /// run.
        /// </summary>
        private void ReloadDevices(NotifyCollectionChangedEventArgs e)
        {
            _log.Debug(@"Reloading devices from device registrar");

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (IDevice device in e.OldItems)
                {
                    var deviceToRemove = DevicesSource.FirstOrDefault(d => d.Uid == device.Uid);
                    if (deviceToRemove != null)
                    {
                        DevicesSource.Remove(deviceToRemove);
                    }
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (IDevice device in e.NewItems)
                {
                    DevicesSource.Add(device);
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                int replaceIndex = -1;

                foreach (IDevice device in e.OldItems)
                {
                    replaceIndex = DevicesSource.IndexOf(device);
                    DevicesSource.Remove(device);
                }

                foreach (IDevice device in e.NewItems)
                {
                    if (replaceIndex == -1)
                    {
                        replaceIndex = DevicesSource.Count;
                    }
                    
                    DevicesSource.Insert(replaceIndex, device);
                }
            }

            // Refresh re-applies grouping, sorting and the filter after the change.
            Devices.Refresh();

            // Delete mode is dropped once the last device is gone.
            if (!DevicesSource.Any())
            {
                IsDeleteMode = false;
            }

            // Both commands depend on whether DevicesSource is empty.
            ToggleDeleteModeCommand.RaiseCanExecuteChanged();
            RegisterDeviceCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// With the bound-only flag off, every device is visible. With it on, a device is shown
        /// when it is not IDeviceV2, or has a null or empty ExclusivelyBoundMachineNames, or lists
        /// the current machine. For example, ["ws-01"] on machine "WS-01" is visible, and ["ws-02"]
        /// is hidden.
        /// </summary>
        private bool IsDeviceVisibleOnThisMachine(object device)
        {
            if (!ShowOnlyBoundDevices)
                return true;
            
            return device is not IDeviceV2 deviceV2
                   || deviceV2.ExclusivelyBoundMachineNames == null
                   || !deviceV2.ExclusivelyBoundMachineNames.Any()
                   || deviceV2.ExclusivelyBoundMachineNames.Any(MatchesCurrentMachineName);
        }

        private static bool MatchesCurrentMachineName(string exclusivelyBoundMachineName)
        {
            // The invariant-culture, case-insensitive comparison makes machine name casing
            // irrelevant.
            return string.Equals(
                exclusivelyBoundMachineName, 
                Environment.MachineName, 
                StringComparison.InvariantCultureIgnoreCase);
        }

        private void GoBack()
        {
            _workflowManager.GoBack();
        }
        #endregion Methods
    }
}
