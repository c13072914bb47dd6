/*
 * Loads constancy-test device groups on a thread-pool task into an observable collection and shows
 * them through a grouped, sorted and filtered collection view, with loading, error and okay flags
 * for the view. The constructor subscribes to workflow-step terminations and to two
 * settings-change events, and every settings change reloads the data. Leaving the page drops all
 * three subscriptions. Returning re-adds them only while KeepAlive is still true. When the
 * workflow step that was active at construction terminates, KeepAlive turns false and the
 * subscriptions are dropped for good. Starting a test may first ask the user to enter service
 * mode.
 */
using Prism.Events;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.API.V1.Xray.Settings;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Internal.XrayModule.ConstancyTestsOverview.Models;
using Evvovik.DeviceManager.Internal.XrayServicesModule.Velnolin;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using Evvovik.DeviceManager.Internal.XrayModule.WorkflowSteps;
using System;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.API.Internal.Interactivity;
using Evvovik.DeviceManager.API.V1.Common;
using Evvovik.DeviceManager.API.Internal.DeviceManagement;
using Evvovik.DeviceManager.API.V1.Common.DeviceManagement;

namespace Evvovik.DeviceManager.Internal.XrayModule.ConstancyTestsOverview
{
    /// <summary>
    /// This view model is related to the workflow <see cref="ConstancyTestsWorkflow"/>
    /// </summary>
    public class ConstancyTestOverviewViewModel : BindableBase, INavigationAware, IKeepAlive
    {
        /// <summary>
        /// Captured once in the constructor and compared by reference in OnWorkflowStepTerminated
        /// to detect that this page's own workflow step has ended.
        /// </summary>
        private readonly IWorkflowStep _activeWorkflowStep;
        private readonly IConstancyIntervalSettingsService _constancyIntervalSettingsService;
        private readonly ILogger _log;
        private readonly ISettingsService _settingsService;
        private readonly IServiceModeModalWrapper _serviceModeModalWrapper;
        private readonly IApplicationState _applicationState;
        private readonly IDeviceRegistrarInternal _deviceRegistrarInternal;
        private readonly IWorkflowJournal _workflowJournal;
        private readonly IWorkflowManager _workflowManager;
        private readonly ConstancyTestEntryPointGroupCreator _constancyTestEntryPointGroupCreator;
        /// <summary>
        /// View over a read-only wrapper of ConstancyTestDevices, built once in
        /// InitializeCollectionView.
        /// </summary>
        private ICollectionView _devices;
        private bool _isErrorState;
        /// <summary>
        /// True between OnNavigatedFrom and the next OnNavigatedTo. It stays false on the first
        /// navigation, so the constructor's subscriptions are not added a second time.
        /// </summary>
        private bool _subscriptionsSuspended;
        private bool _showOnlyEnabledItems;
        /// <summary>
        /// Starts true so IsOkayState is false until the first LoadData finishes.
        /// </summary>
        private bool _isLoading = true;

        /// <summary>
        /// LoadData clears and refills this same instance. The Devices view wraps it, so assigning
        /// a new collection through the setter would leave the view showing the old one.
        /// </summary>
        public ObservableCollection<ConstancyTestEntryPointGroup> ConstancyTestDevices { get; set; } = new ObservableCollection<ConstancyTestEntryPointGroup>();
        /// <summary>
        /// Stays true until the captured active workflow step terminates.
        /// </summary>
        public bool KeepAlive { get; set; } = true;

        public ConstancyTestOverviewViewModel(
                             IWorkflowManager workflowManager,
                             ConstancyTestEntryPointGroupCreator constancyTestEntryPointGroupCreator,
                             IWorkflowJournal workflowJournal,
                             IConstancyIntervalSettingsService constancyIntervalSettingsService,
                             ISettingsService settingsService,
                             ILoggerFactory loggerFactory,
                             IServiceModeModalWrapper serviceModeModalWrapper,
                             IApplicationState applicationState,
                             IDeviceRegistrarInternal deviceRegistrarInternal)
        {
            _settingsService = settingsService;
            _serviceModeModalWrapper = serviceModeModalWrapper;
            _applicationState = applicationState;
            _deviceRegistrarInternal = deviceRegistrarInternal;
            _workflowJournal = workflowJournal;
            _workflowManager = workflowManager;
            _constancyTestEntryPointGroupCreator = constancyTestEntryPointGroupCreator;
            _constancyIntervalSettingsService = constancyIntervalSettingsService;
            _log = loggerFactory.GetLogger(GetType());

            ExecuteConstancyTestCommand = new DelegateCommand<ConstancyTestEntryPoint>(DoExecuteConstancyTest);
            BackCommand = new DelegateCommand(GoBack);
            TryAgainCommand = new DelegateCommand(TryAgain);

            // Don't change the order of following statements. They need to be in
            // the given order to correctly initialize OwsGridView columns in tab header...
            InitializeCollectionView();
            // These three subscriptions are mirrored in OnNavigatedTo, OnNavigatedFrom and
            // OnWorkflowStepTerminated, so any subscription added here must be added and removed
            // there as well.
            workflowJournal.WorkflowStepTerminated += OnWorkflowStepTerminated;
            _activeWorkflowStep = workflowJournal.GetActiveStep();
            _constancyIntervalSettingsService.SubscribeSettingsChanged(OnConstancyIntervalSettingsChanged);
            _settingsService.SubscribeSettingsChanged<SidexisSettings>(OnSidexisSettingsChanged);
        }

        public ICollectionView Devices
        {
            get { return _devices; }
            set { SetProperty(ref _devices, value); }
        }

        public bool ShowOnlyEnabledItems
        {
            get { return _showOnlyEnabledItems; }
            set
            {
                SetProperty(ref _showOnlyEnabledItems, value);
                // The filter reads this flag, so the view must be refreshed to re-run
                // FilterDueItems on every item. Devices is never null here because the constructor
                // builds it first.
                Devices.Refresh();
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                SetProperty(ref _isLoading, value);
                // IsOkayState is computed from this flag, so its change is raised by hand.
                RaisePropertyChanged(nameof(IsOkayState));
            }
        }

        public bool IsErrorState
        {
            get { return _isErrorState; }
            set
            {
                SetProperty(ref _isErrorState, value);
                RaisePropertyChanged(nameof(IsOkayState));
            }
        }

        /// <summary>
        /// For example, while TryAgain runs, IsLoading is true and this is false. After a
        /// successful load both flags are false and this is true.
        /// </summary>
        public bool IsOkayState => !IsLoading && !IsErrorState;

        /// <summary>
        /// Computed, not stored, so LoadData raises its change after refilling the collection.
        /// </summary>
        public bool HasItems => ConstancyTestDevices.Count > 0;

        public DelegateCommand<ConstancyTestEntryPoint> ExecuteConstancyTestCommand { get; set; }

        public DelegateCommand BackCommand { get; set; }

        public DelegateCommand TryAgainCommand { get; set; }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // Resets the filter to on at every navigation. The setter also refreshes the view.
            ShowOnlyEnabledItems = true;

            // After a navigation away, subscriptions are re-added only if the instance is still
            // kept alive. Once the workflow step has terminated they stay off, but the flag is
            // cleared either way.
            if (_subscriptionsSuspended && KeepAlive)
            {
                _workflowJournal.WorkflowStepTerminated += OnWorkflowStepTerminated;
                _constancyIntervalSettingsService.SubscribeSettingsChanged(OnConstancyIntervalSettingsChanged);
                _settingsService.SubscribeSettingsChanged<SidexisSettings>(OnSidexisSettingsChanged);
            }
            _subscriptionsSuspended = false;

            // Not awaited. LoadData catches its own exceptions and reports them through
            // IsErrorState.
            LoadData();
        }

        /// <summary>
        /// Stops all subscriptions. Navigating back to this kept-alive instance re-subscribes
        /// them in OnNavigatedTo.
        /// </summary>
        public void OnNavigatedFrom()
        {
            _subscriptionsSuspended = true;
            _workflowJournal.WorkflowStepTerminated -= OnWorkflowStepTerminated;
            _constancyIntervalSettingsService.UnSubscribeSettingsChanged(OnConstancyIntervalSettingsChanged);
            _settingsService.UnsubscribeSettingsChanged<SidexisSettings>(OnSidexisSettingsChanged);
        }

        private void InitializeCollectionView()
        {
            // ReadOnlyCollection raises no collection-change notifications, so after
            // ConstancyTestDevices changes, LoadData refreshes the view explicitly.
            Devices = CollectionViewSource.GetDefaultView(new ReadOnlyCollection<ConstancyTestEntryPointGroup>(ConstancyTestDevices));
            // Rows are grouped by Location. The two sort descriptions order the groups by Location
            // and, within a group, the rows by DisplayName.
            Devices.GroupDescriptions.Add(new PropertyGroupDescription("Location"));
            Devices.SortDescriptions.Add(new SortDescription("Location", ListSortDirection.Ascending));
            Devices.SortDescriptions.Add(new SortDescription("DisplayName", ListSortDirection.Ascending));
            Devices.Filter = FilterDueItems;
        }

        /// <summary>
        /// Every caller starts this without awaiting it. The mapping runs through Task.Run. On
        /// success the collection is replaced and the error flag is cleared. On any exception the
        /// error flag is set. IsLoading ends false in both cases.
        /// </summary>
        private async Task LoadData()
        {
            try
            {
                _log.Info("Loading ows devices from server");
                var items = await Task.Run(() => _constancyTestEntryPointGroupCreator.MapOwsDeviceToDeviceModel());
                // Clear comes after the mapping, so a failed mapping leaves the previously loaded
                // items in place.
                ConstancyTestDevices.Clear();
                ConstancyTestDevices.AddRange(items);

                RaisePropertyChanged(nameof(HasItems));
                // Needed because the view cannot see the Clear and AddRange through the read-only
                // wrapper.
                Devices.Refresh();
                IsErrorState = false;
            }
            catch (Exception ex)
            {
                IsErrorState = true;
                _log.Error("Failed to load quality check overview.", ex);
            }
            finally
            {
                // Runs on success and failure alike, so the loading indicator never stays on after
                // a load has ended.
                IsLoading = false;
            }
        }

        private void OnWorkflowStepTerminated(IWorkflowStep terminatedWorkflowStep)
        {
            // Terminations of other steps are ignored. Only the step captured at construction ends
            // this instance's lifetime.
            if (terminatedWorkflowStep == _activeWorkflowStep)
            {
                // With KeepAlive false, a later OnNavigatedTo no longer re-subscribes.
                KeepAlive = false;
                _workflowJournal.WorkflowStepTerminated -= OnWorkflowStepTerminated;
                _constancyIntervalSettingsService.UnSubscribeSettingsChanged(OnConstancyIntervalSettingsChanged);
                _settingsService.UnsubscribeSettingsChanged<SidexisSettings>(OnSidexisSettingsChanged);
            }
        }

        private void OnConstancyIntervalSettingsChanged(object sender, SettingsChangedEventsArgs<ConstancyIntervalSettings> e)
        {
            // Any change to the interval settings reloads the whole overview.
            LoadData();
        }

        private void OnSidexisSettingsChanged(object sender, SettingsChangedEventsArgs<SidexisSettings> args)
        {
            LoadData();
        }

        /// <summary>
        /// Throws InvalidCastException for items that are not ConstancyTestEntryPointGroup. When
        /// ShowOnlyEnabledItems is false, every item passes.
        /// </summary>
        public bool FilterDueItems(object item)
        {
            var device = (ConstancyTestEntryPointGroup)item;

            if (ShowOnlyEnabledItems && IsDeviceVisibleOnThisMachine(device.DeviceUid) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This check ensures that devices that are exclusively bound to one or more
        /// machines, are only made visible on this machine when the current machine belongs to
        /// this group (block machines which are in other exclusive machine groups).
        /// </summary>
        private bool IsDeviceVisibleOnThisMachine(string deviceUid)
        {
            // A null result or a device that is not IDeviceV2 fails the pattern match and falls
            // through to visible.
            var device = _deviceRegistrarInternal.GetDevice(deviceUid);
            if (device is IDeviceV2 deviceV2)
            {
                if (deviceV2.ExclusivelyBoundMachineNames == null)
                {
                    // device is bound to no special machine, so bring the device
                    return true;
                }
                else
                {
                    // Matching ignores case. For example, with the list ["WS-A"] the device shows
                    // on machine "ws-a" and is hidden on "WS-B". An empty list shows it
                    // everywhere.
                    return !deviceV2.ExclusivelyBoundMachineNames.Any()
                        || deviceV2.ExclusivelyBoundMachineNames.Any(MatchesCurrentMachineName);
                }
            }

            return true;
        }

        private static bool MatchesCurrentMachineName(string exclusivelyBoundMachineName)
        {
            // Compares names with the invariant culture and ignores case, so the result does not
            // depend on the current UI culture.
            return string.Equals(exclusivelyBoundMachineName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase);
        }

        private void DoExecuteConstancyTest(ConstancyTestEntryPoint entryPoint)
        {
            _log.Info($"Start performing constancy test workflow for entry point {entryPoint}");

            // The modal appears only when the test needs service mode and the application is not
            // already in it. Any result other than Ok cancels the start.
            if (entryPoint.RequiresServiceMode && _applicationState.IsInServiceMode == false)
            {
                ModalDialogResult dialogResult = _serviceModeModalWrapper.ShowServiceModeModal();
                if (dialogResult != ModalDialogResult.Ok)
                {
                    return;
                }
            }

            // The entry point's Origin sensor view model is passed to the workflow manager for the
            // new constancy-test step.
            _workflowManager.PerformWorkflowStep<ConstancyTestStep, ConstancyTestSensorViewModel>(entryPoint.Origin);
        }

        private void TryAgain()
        {
            // Flags are set before the reload so the view shows the loading state instead of the
            // error while LoadData runs.
            IsErrorState = false;
            IsLoading = true;
            LoadData();
        }

        private void GoBack()
        {
            _workflowManager.GoBack();
        }
    }
}
