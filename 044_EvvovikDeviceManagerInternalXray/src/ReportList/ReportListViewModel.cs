/*
 * Backs a WPF report list screen that loads acceptance and constancy quality-check summaries once,
 * filters them by location, device, sensor and creation-date range into a report tree, and keeps a
 * second export tree of chosen items. Selection setters cascade through UpdateLocations,
 * UpdateDevices and UpdateSensors down to UpdateReports, which rebuilds Locations from the cached
 * summaries and re-marks which items are already on the export list. Items move to ExportLocations
 * by hand, by an automatic region-gated preselection, or all at once, and the export dialog
 * receives them. The _preventUpdate flag and IsInitializing suppress intermediate rebuilds during
 * initialization and filter resets, so only one UpdateReports runs at the end. Command
 * availability is refreshed on the UI dispatcher after every state change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;

using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Common.Tools;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Data;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Internal.XrayModule.ReportExport;
using Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems;
using Evvovik.DeviceManager.Internal.XrayModule.WorkflowSteps;
using Resources = Evvovik.DeviceManager.XrayModule.Resources;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList
{
    /// <summary>
    /// View model <see cref="ReportListView"/>.
    /// </summary>
    public class ReportListViewModel : BindableBase, IKeepAlive, INavigationAware
    {
        #region Fields

        /// <summary>
        /// Workflow step that was active when this view model was built; its termination ends the
        /// keep-alive state and the event subscriptions.
        /// </summary>
        private readonly IWorkflowStep _activeWorkflowStep;
        private readonly IDialogService _dialogService;
        private readonly ILogger _log;
        private readonly INotificationService _notificationService;
        private readonly IQualityCheckReportService _qualityCheckReportService;
        private readonly ReportListDataUtil _reportListDataUtil;
        private readonly IWorkflowJournal _workflowJournal;
        private readonly IWorkflowManager _workflowManager;
        private readonly ISettingsService _settingsService;
        /// <summary>
        /// Starts true, so navigating back to a kept-alive instance reuses the loaded data instead
        /// of calling the service again.
        /// </summary>
        private bool _keepAlive = true;
        private ObservableCollection<LocationViewItem> _locations;
        private ObservableCollection<LocationViewItem> _exportLocations;
        /// <summary>
        /// True for the whole of Initialize; while set, the date setters skip UpdateReports and the
        /// loading and empty-state properties report false.
        /// </summary>
        private bool _isInitializing;
        private bool _isInitialized;
        private bool _areReportsLoading;
        private bool _areExportReportsLoading;
        /// <summary>
        /// While true, UpdateReports returns at once; Initialize and OnResetFilters set it around
        /// several property changes so the report tree is rebuilt once rather than after each
        /// change.
        /// </summary>
        private bool _preventUpdate;
        /// <summary>
        /// Passed as the first argument when acceptance summaries are requested; it is never
        /// changed after construction.
        /// </summary>
        private readonly bool? _includeDeleted = true;
        private DateTime? _dateTimeFrom;
        private DateTime? _dateTimeTo;
        /// <summary>
        /// Acceptance summaries as loaded in Initialize, unfiltered by the UI filters; the
        /// location, device and sensor lists and the preselection are built from this list.
        /// </summary>
        private IList<QualityCheckSummary> _qualityCheckSummariesAt;
        /// <summary>
        /// Constancy summaries left after the current date, location, device and sensor filters;
        /// rebuilt by every UpdateReports.
        /// </summary>
        private IList<QualityCheckSummary> _qualityCheckSummariesCt;
        /// <summary>
        /// Every constancy summary returned by the loader; the filtered list above and the
        /// preselection are both derived from it.
        /// </summary>
        private IList<QualityCheckSummary> _qualityCheckSummariesCtComplete;
        private LocationViewItem _selectedLocationItem;
        private DeviceViewItem _selectedDeviceItem;
        private Exception _currentException;
        /// <summary>
        /// Set by UpdatePreselectionAvailable from the region code and read by CanPreselection.
        /// </summary>
        private bool _isPreSelectionAvailable;
        private SensorViewItem _selectedSensorItem;

        #endregion

        public ReportListViewModel(IQualityCheckReportService qualityCheckReportService,
            IDialogService dialogService,
            ILoggerFactory loggerFactory,
            IWorkflowManager workflowManager,
            IWorkflowJournal workflowJournal,
            INotificationService notificationService,
            ISettingsService settingsService,
            ReportListDataUtil reportListDataUtil)
        {
            // Assigns every dependency before any command or event is wired, because the commands'
            // can-execute checks and the settings handler read these fields.
            _reportListDataUtil = reportListDataUtil;
            _workflowJournal = workflowJournal;
            _qualityCheckReportService = qualityCheckReportService;
            _dialogService = dialogService;
            _workflowManager = workflowManager;
            _log = loggerFactory.GetLogger(GetType());
            _notificationService = notificationService;
            _settingsService = settingsService;

            // Each command pairs an execute handler with a can-execute check that reads the
            // current loading, selection and export state.
            RetryCommand = new DelegateCommand(OnRetry, CanRetry);
            ResetFiltersCommand = new DelegateCommand<ReportListFilterType?>(OnResetFilters, CanResetFilters);
            PreselectionCommand = new DelegateCommand<ExportPreselectionType?>(OnPreselection, CanPreselection);

            ShowReportCommand = new DelegateCommand<BaseTestViewItem>(OnShowReport, CanShowReport);

            AddAllItemsToExportCommand = new DelegateCommand(OnAddAllItemsToExport, CanAddAllItemsToExport);
            AddSelectionToExportCommand = new DelegateCommand(OnAddSelectionToExport, CanAddSelectionToExport);

            RemoveSelectionFromExportCommand = new DelegateCommand(OnRemoveSelectionFromExport, CanRemoveSelectionFromExport);
            RemoveAllItemsFromExportCommand = new DelegateCommand(OnRemoveAllItemsFromExport, CanRemoveAllItemsFromExport);

            BackCommand = new DelegateCommand(OnBack);
            ExportCommand = new DelegateCommand(OnExport, CanExport);
            // Runs once after all commands exist, so bound controls receive their initial enabled
            // state.
            CommandsRaiseCanExecuteChangedDispatcher();

            // Subscribed here and removed in OnWorkflowStepTerminated once the step captured below
            // ends.
            _workflowJournal.WorkflowStepTerminated += OnWorkflowStepTerminated;
            _activeWorkflowStep = _workflowJournal.GetActiveStep();
            _settingsService.SubscribeSettingsChanged<RegionSettings>(RegionSettings_SettingsChanged);
        }

        /// <summary>
        /// The navigation host reads this to decide whether the instance survives; Initialize also
        /// reloads when it is false.
        /// </summary>
        public bool KeepAlive
        {
            get => _keepAlive;
            set => _keepAlive = value;
        }

        #region Locations

        public ObservableCollection<LocationViewItem> Locations
        {
            get => _locations;
            set
            {
                // Reference comparison: only a new collection instance raises change
                // notifications, which is why callers wrap their updated lists in a fresh
                // ObservableCollection.
                if (!Equals(_locations, value))
                {
                    _locations = value;
                    RaisePropertyChanged(nameof(Locations));
                    // The empty-state flags are computed from Locations, so they must be re-raised
                    // whenever the collection is replaced.
                    RaisePropertyChanged(nameof(HasNoReportRecords));
                    RaisePropertyChanged(nameof(HasNoExportReportsRecords));
                }
            }
        }

        public bool HasNoReportRecords
        {
            get
            {
                // Stays false while initializing or loading, so the empty-state message is not
                // shown before any data has arrived.
                var result = false;
                if (IsInitializing == false
                    && AreReportsLoading == false)
                {
                    // GetViewItems returns an empty list rather than null, so this is true exactly
                    // when the tree holds no test items, including when Locations is null.
                    result = GetViewItems(ReportViewType.Report)?.Count == 0;
                }
                return result;
            }
        }

        public ObservableCollection<LocationViewItem> ExportLocations
        {
            get => _exportLocations;
            set
            {
                if (!Equals(_exportLocations, value))
                {
                    _exportLocations = value;
                    RaisePropertyChanged(nameof(ExportLocations));
                    RaisePropertyChanged(nameof(HasNoExportReportsRecords));
                }
            }
        }

        public bool HasNoExportReportsRecords
        {
            get
            {
                var result = false;
                if (IsInitializing == false
                    && AreExportReportsLoading == false)
                {
                    // Same rule as HasNoReportRecords, counted over the export tree and gated by
                    // the export loading flag.
                    result = GetViewItems(ReportViewType.ExportReport)?.Count == 0;
                }
                return result;
            }
        }

        /// <summary>
        /// Rebuilt as a new ListCollectionView by UpdateLocations; the setter raises nothing, so
        /// UpdateLocations raises the change itself.
        /// </summary>
        public ListCollectionView LocationViewItems { get; set; }

        public LocationViewItem SelectedLocationItem
        {
            get => _selectedLocationItem;
            set
            {
                // Only a changed value triggers the cascade UpdateLocations, UpdateDevices,
                // UpdateSensors and UpdateReports.
                if (SetProperty(ref _selectedLocationItem, value, nameof(SelectedLocationItem)))
                {
                    UpdateLocations();
                }
            }
        }

        /// <summary>
        /// Treats both a missing item and an item with a null or empty Value as "no location
        /// filter", returning null.
        /// </summary>
        private string SelectedLocationId
        {
            get
            {
                string result = null;
                if (SelectedLocationItem != null && !string.IsNullOrEmpty(SelectedLocationItem.Value))
                {
                    result = SelectedLocationItem.Value;
                }
                return result;
            }
        }

        #endregion

        #region Devices

        public ListCollectionView DeviceViewItems { get; set; }

        public DeviceViewItem SelectedDeviceItem
        {
            get => _selectedDeviceItem;
            set
            {
                if (SetProperty(ref _selectedDeviceItem, value, nameof(SelectedDeviceItem)))
                {
                    // Rebuilds the sensor list for the new device, which then refreshes the
                    // reports.
                    UpdateDevices();
                }
            }
        }

        /// <summary>
        /// Null means no device filter in UpdateReports and in the sensor list.
        /// </summary>
        private Guid? SelectedDeviceGuid
        {
            get
            {
                Guid? result = null;
                if (SelectedDeviceItem != null)
                {
                    result = SelectedDeviceItem.Value;
                }
                return result;
            }
        }

        #endregion

        #region Sensors

        public ListCollectionView SensorViewItems { get; set; }

        /// <summary>
        /// Null means no sensor filter; UpdateReports then includes every hardware set of the
        /// chosen device and location.
        /// </summary>
        private Guid? SelectedSensorGuid
        {
            get
            {
                Guid? result = null;
                if (SelectedSensorItem != null)
                {
                    result = SelectedSensorItem.Value;
                }
                return result;
            }
        }

        public SensorViewItem SelectedSensorItem
        {
            get => _selectedSensorItem;
            set
            {
                if (SetProperty(ref _selectedSensorItem, value, nameof(SelectedSensorItem)))
                {
                    // Only the reports need refreshing, since the location and device lists do not
                    // depend on the chosen sensor.
                    UpdateSensors();
                }
            }
        }

        #endregion

        #region DateTime

        /// <summary>
        /// Recomputed on every read from today's midnight minus six months, so CanResetFilters
        /// compares against a value that moves with the clock.
        /// </summary>
        public DateTime? DateTimeFromDefault => DateTime.Now.Date.AddMonths(-6);

        /// <summary>
        /// Used as an exclusive lower bound: UpdateReports keeps summaries whose CreationDate is
        /// strictly later than this value.
        /// </summary>
        public DateTime? DateTimeFrom
        {
            get => _dateTimeFrom;
            set
            {
                if (_dateTimeFrom != value)
                {
                    _dateTimeFrom = value;
                    RaisePropertyChanged(nameof(DateTimeFrom));
                    if (!IsInitializing)
                    {
                        UpdateReports();
                    }
                }
            }
        }

        /// <summary>
        /// Last millisecond of today: midnight plus one day minus one millisecond, that is
        /// 23:59:59.999.
        /// </summary>
        public DateTime? DateTimeToDefault => DateTime.Now.Date.AddDays(1).AddMilliseconds(-1);

        /// <summary>
        /// Used as an inclusive upper bound in UpdateReports, so the chosen day itself is always
        /// fully included.
        /// </summary>
        public DateTime? DateTimeTo
        {
            get => _dateTimeTo;
            set
            {
                DateTime? date = null;
                if (value.HasValue)
                {
                    // Snaps any incoming time to the end of its day; 14:30 on some day becomes
                    // 23:59:59.999 of that same day, so the comparison below sees the snapped
                    // value.
                    date = value.Value.Date.AddDays(1).AddMilliseconds(-1);
                }
                if (_dateTimeTo != date)
                {
                    _dateTimeTo = date;
                    RaisePropertyChanged(nameof(DateTimeTo));
                    if (!IsInitializing)
                    {
                        UpdateReports();
                    }
                }
            }
        }

        #endregion

        #region Error

        /// <summary>
        /// Set without an equality check; every assignment re-raises the derived error and IsOkay
        /// properties.
        /// </summary>
        public Exception CurrentException
        {
            get => _currentException;
            set
            {
                _currentException = value;
                RaisePropertyChanged(nameof(HasError));
                RaisePropertyChanged(nameof(ErrorMesage));
                RaisePropertyChanged(nameof(IsOkay));
            }
        }

        public bool HasError => CurrentException != null;

        public string ErrorMesage
        {
            get
            {
                string result = null;
                if (CurrentException != null)
                {
                    result = CurrentException.Message;
                }
                return result;
            }
        }

        #endregion

        #region Loading

        /// <summary>
        /// Raises every property whose getter reads this flag, so bindings re-evaluate when
        /// initialization starts and ends.
        /// </summary>
        public bool IsInitializing
        {
            get => _isInitializing;
            set
            {
                _isInitializing = value;
                RaisePropertyChanged(nameof(IsInitializing));
                RaisePropertyChanged(nameof(HasNoReportRecords));
                RaisePropertyChanged(nameof(HasNoExportReportsRecords));
                RaisePropertyChanged(nameof(AreReportsLoading));
                RaisePropertyChanged(nameof(AreExportReportsLoading));
                RaisePropertyChanged(nameof(IsOkay));
            }
        }

        /// <summary>
        /// True when initialization has finished without a stored error.
        /// </summary>
        public bool IsOkay => IsInitializing == false && HasError == false;

        public bool AreReportsLoading
        {
            // The stored flag is masked by IsInitializing, so the initial load does not show the
            // report loading indicator on top of the initialization indicator.
            get => IsInitializing == false && _areReportsLoading;
            set
            {
                _areReportsLoading = value;
                RaisePropertyChanged(nameof(AreReportsLoading));
            }
        }

        public bool AreExportReportsLoading
        {
            get => IsInitializing == false && _areExportReportsLoading;
            set
            {
                _areExportReportsLoading = value;
                RaisePropertyChanged(nameof(AreExportReportsLoading));
            }
        }

        #endregion

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            Initialize();
        }

        public void OnNavigatedFrom()
        {
        }

        /// <summary>
        /// Init.
        /// </summary>
        public async void Initialize()
        {
            // Loads on first navigation, and again whenever KeepAlive has been cleared by the
            // termination of the captured workflow step.
            if (_isInitialized == false || (_isInitialized && KeepAlive == false))
            {
                IsInitializing = true;
                var startInitialize = DateTime.Now;
                ResetException();
                // Called while IsInitializing is true, so the date setters store the defaults
                // without triggering UpdateReports.
                SetDefaultDateTimes();
                try
                {
                    // Blocks UpdateReports while the location, device and sensor lists are rebuilt
                    // below; it is cleared just before the single explicit UpdateReports.
                    _preventUpdate = true;
                    var regionSettings = _settingsService.LoadSettings<RegionSettings>();
                    if (regionSettings != null)
                    {
                        // With no stored region settings the previous availability flag is kept.
                        UpdatePreselectionAvailable(regionSettings);
                    }
                    var startGetAT = DateTime.Now;
                    // Keeps only acceptance summaries that have a Standard and a non-empty
                    // location, device name and hardware set name.
                    _qualityCheckSummariesAt = (await _qualityCheckReportService.GetQualityChecksAsync(_includeDeleted,
                        type: QualityCheckType.Acceptance))
                        .Where(it =>
                            it.Standard != null
                            && !string.IsNullOrEmpty(it.DeviceLocation)
                            && !string.IsNullOrEmpty(it.DeviceName)
                            && !string.IsNullOrEmpty(it.HardwareSetName))
                        .ToList();

                    _qualityCheckSummariesCtComplete = await new ConstancyTestLoader(_qualityCheckReportService).Load();
                    LogTime(startGetAT, "Service.GetQualityChecks",
                        $"Acceptance tests {_qualityCheckSummariesAt?.Count()} & constancy tests {_qualityCheckSummariesCtComplete.Count()}", 1);

                    // UpdateLocations already cascades into devices and sensors; the two extra
                    // calls rebuild those lists again with the same result while updates are
                    // suppressed.
                    UpdateLocations();
                    UpdateDevices();
                    UpdateSensors();
                    _preventUpdate = false;
                    UpdateReports();
                    // Starts an empty export list, so each reload discards any previous export
                    // selection.
                    ExportLocations = new ObservableCollection<LocationViewItem>();

                    CommandsRaiseCanExecuteChangedDispatcher();
                    _isInitialized = true;
                }
                catch (Exception ex)
                {
                    // Leaves the instance uninitialized, so the next Initialize call, for example
                    // via RetryCommand, loads again.
                    _isInitialized = false;
                    _log.Error("Initialize: Failed", ex);
                    ShowConnectionException();
                }
                finally
                {
                    // Runs on success and failure, so the screen always leaves its initializing
                    // state.
                    IsInitializing = false;
                    LogTime(startInitialize, "SUM Initialize");
                }
            }
        }

        private void ShowConnectionException()
        {
            // Whatever the caught exception was, the user sees one fixed connection-error message
            // built from two resource strings.
            var message = Resources.Properties.Resources.ConnectionError + ": " +
                          Resources.Properties.Resources.SidexisConnectionFailed;
            ShowException(new Exception(message));
        }

        private void ShowException(Exception ex)
        {
            CurrentException = ex;
            // Refreshes the commands, since several can-execute checks depend on the error and
            // initialization state.
            CommandsRaiseCanExecuteChangedDispatcher();
        }

        private void ResetException()
        {
            CurrentException = null;
        }

        /// <summary>
        /// Public entry to the filter cascade; does nothing until acceptance summaries have been
        /// loaded.
        /// </summary>
        public void UpdateLocations()
        {
            if (_qualityCheckSummariesAt != null)
            {
                // Locations are always built from the full acceptance list with an empty string
                // passed, so the location choices do not narrow with the other filters.
                var locations = _reportListDataUtil.GetLocationViewItems(ReportViewType.Report, _qualityCheckSummariesAt, string.Empty);

                LocationViewItems = new ListCollectionView(locations);
                RaisePropertyChanged(nameof(LocationViewItems));

                UpdateDevices();
            }
        }

        private void UpdateDevices()
        {
            // Devices are limited to the selected location and always come from the acceptance
            // summaries.
            var items = _reportListDataUtil.GetDeviceViewItems(ReportViewType.Report, _qualityCheckSummariesAt, SelectedLocationId, null);
            DeviceViewItems = new ListCollectionView(items);
            RaisePropertyChanged(nameof(DeviceViewItems));

            UpdateSensors();
        }

        private void UpdateSensors()
        {
            if (_qualityCheckSummariesAt != null)
            {
                // Sensors are limited by the selected location and device; null is passed for the
                // last argument, whereas the preselection passes the selected sensor there.
                var items = _reportListDataUtil.GetSensorViewItems(ReportViewType.Report, _qualityCheckSummariesAt,
                    SelectedLocationId, SelectedDeviceGuid, null);
                SensorViewItems = new ListCollectionView(items);
                RaisePropertyChanged(nameof(SensorViewItems));

                // The end of the cascade; UpdateReports itself returns at once while
                // _preventUpdate is set.
                UpdateReports();
            }
        }

        private void UpdatePreselectionAvailable(RegionSettings regionSettings)
        {
            _isPreSelectionAvailable = false;
            if (!string.IsNullOrEmpty(regionSettings?.RegionInfoCode))
            {
                // Upper-casing first makes the comparison case-insensitive, so "de" and "De" also
                // enable preselection.
                _isPreSelectionAvailable = regionSettings.RegionInfoCode.ToUpper() == "DE";
            }

            // PreselectionCommand's availability depends on this flag, so commands are refreshed
            // even when the value did not change.
            CommandsRaiseCanExecuteChangedDispatcher();
        }

        private void SetDefaultDateTimes()
        {
            DateTimeFrom = DateTimeFromDefault;
            DateTimeTo = DateTimeToDefault;
        }

        private void RegionSettings_SettingsChanged(object sender, SettingsChangedEventsArgs<RegionSettings> e)
        {
            // Called when the region settings change, so the preselection command can switch on or
            // off while the screen is open.
            UpdatePreselectionAvailable(e.NewValue);
        }

        private IEnumerable<QualityCheckSummary> GetQualityCheckSummaries(List<Guid> sensorGuids, ExportPreselectionType type)
        {
            // XrayDepartment is the only preselection kind that yields summaries; any other value
            // returns an empty sequence.
            if (type == ExportPreselectionType.XrayDepartment)
            {
                return DoGermanXrayDepartmentPreselection(sensorGuids);
            }

            return Enumerable.Empty<QualityCheckSummary>();
        }

        private IEnumerable<QualityCheckSummary> DoGermanXrayDepartmentPreselection(List<Guid> sensorGuids)
        {
            // Iterator: nothing runs until the caller enumerates the result, and each sensor
            // yields its newest acceptance test followed by matching constancy tests.
            foreach (Guid sensorGuid in sensorGuids)
            {
                /* Select the acceptance test (at) for the given sensor.
                 - use the acceptance tests with hardwareSetGuid
                 - if more than one acceptance test for the hardwareSetGuid left then use the acceptance test with most recent creationDate
                 */
                QualityCheckSummary queryATLocal = _qualityCheckSummariesAt.Where(it => it.HardwareSetGuid == sensorGuid).OrderByDescending(it => it.CreationDate).FirstOrDefault();
                // A sensor with no acceptance summary contributes nothing, because the constancy
                // tests below are matched against that acceptance test.
                if (queryATLocal == null)
                {
                    _log.Warn($"Could not find an acceptance test for the hardware set with Guid '{sensorGuid}'. Skipping further preselection for this hardware set.");
                    continue;
                }

                yield return queryATLocal;  // the acceptance test should be prepared for export here
                /* Select the constancy tests (ct) for the given sensor.
                 - use the constancy tests with hardwareSetGuid and an interval of 30 days
                 - order the constancy tests by creationDate, most recent first
                 - take the first three (max)
                 - exclude all constancy tests that do not belong to the acceptance test (at)
                 */
                var queryCtLocal = _qualityCheckSummariesCtComplete.Where(it => it.HardwareSetGuid == sensorGuid && it.Interval == 30)
                    .OrderByDescending(it => it.CreationDate)
                    .Take(3)
                    .Where(ct => ct.AcceptanceTestGuid.Equals(queryATLocal.Guid));

                foreach (QualityCheckSummary constancyTest in queryCtLocal)
                {
                    yield return constancyTest; // the constanct tests should be prepared for export here
                }

                // Select the geometric constancy test for the given sensor.
                // same as above but there ist just one geometric constancy test
                QualityCheckSummary qry = _qualityCheckSummariesCtComplete
                    .Where(it => it.HardwareSetGuid == sensorGuid && it.Interval == 365)
                    .OrderByDescending(it => it.CreationDate)
                    .FirstOrDefault();

                if (qry != null)
                {
                    if (qry.AcceptanceTestGuid.Equals(queryATLocal.Guid))
                    {
                        yield return qry; // the geometric constanct test should be prepared for export here
                    }
                }
                // don't show log message, its ok that one was not found
            }
        }

        private void UpdateReports()
        {
            // Does nothing while _preventUpdate is set; callers clear the flag and then call this
            // once.
            if (_qualityCheckReportService != null
                && _preventUpdate == false)
            {
                AreReportsLoading = true;
                var start = DateTime.Now;
                LogTime(start, "START UpdateReports");
                // The selections are read once into locals so the filters and the final log line
                // use the same values.
                var deviceGuid = SelectedDeviceGuid;
                var sensorGuid = SelectedSensorGuid;
                var locationId = SelectedLocationId;
                try
                {
                    // Each WhereIf applies its filter only when its condition holds, so a null
                    // filter value leaves that dimension unfiltered; all five filters are
                    // identical for constancy and acceptance summaries.
                    _qualityCheckSummariesCt = _qualityCheckSummariesCtComplete
                        .WhereIf(DateTimeFrom.HasValue, it => it.CreationDate > DateTimeFrom)
                        .WhereIf(DateTimeTo.HasValue, it => it.CreationDate <= DateTimeTo)
                        .WhereIf(locationId != null, it => it.DeviceLocation == locationId)
                        .WhereIf(deviceGuid.HasValue, it => it.DeviceGuid.Equals(deviceGuid))
                        .WhereIf(sensorGuid.HasValue, it => it.HardwareSetGuid.Equals(sensorGuid))
                        .ToList();

                    var qualityCheckSummariesAt = _qualityCheckSummariesAt
                        .WhereIf(DateTimeFrom.HasValue, it => it.CreationDate > DateTimeFrom)
                        .WhereIf(DateTimeTo.HasValue, it => it.CreationDate <= DateTimeTo)
                        .WhereIf(locationId != null, it => it.DeviceLocation == locationId)
                        .WhereIf(deviceGuid.HasValue, it => it.DeviceGuid.Equals(deviceGuid))
                        .WhereIf(sensorGuid.HasValue, it => it.HardwareSetGuid.Equals(sensorGuid))
                        .ToList();

                    // Both the full and the filtered acceptance and constancy lists are handed to
                    // the tree builder, which produces the location items for the report tree.
                    var locationItems = _reportListDataUtil.ConvertToTreeViewItems(ReportViewType.Report, _qualityCheckSummariesAt,
                        qualityCheckSummariesAt, _qualityCheckSummariesCt, _qualityCheckSummariesCtComplete);


                    Locations = new ObservableCollection<LocationViewItem>(locationItems.OrderBy(it => it.DeviceLocation));
                    // Rebuilding the tree drops the old selection state, and the export flags are
                    // then recomputed from the export tree by Guid.
                    ResetIsSelected();
                    SyncReportsFromExportReports();
                }
                catch (Exception ex)
                {
                    _log.Error("Exception on UpdateReports", ex);
                    // The exception is logged and rethrown; the finally block still clears the
                    // loading flag and refreshes the bindings.
                    throw;
                }
                finally
                {
                    CommandsRaiseCanExecuteChangedDispatcher();
                    var outputString = $"Location: '{SelectedLocationId}', Device: '{deviceGuid}', Sensor: '{sensorGuid}', From: '{DateTimeFrom?.ToShortDateString()}', To: '{DateTimeTo?.ToShortDateString()}'";
                    LogTime(start, "SUM UpdateReports", outputString);
                    AreReportsLoading = false;

                    // Raised again here because the empty-state flags read AreReportsLoading,
                    // which has only just been cleared.
                    RaisePropertyChanged(nameof(Locations));
                    RaisePropertyChanged(nameof(HasNoReportRecords));
                    RaisePropertyChanged(nameof(HasNoExportReportsRecords));
                }
            }
        }

        /// <summary>
        /// Get all view items.
        /// </summary>
        /// <param name="reportViewType">The type of report view.</param>
        /// <param name="isSelected">Whether it is selected.</param>
        /// <returns>A list of base test view items.</returns>
        private List<BaseTestViewItem> GetViewItems(ReportViewType reportViewType, bool? isSelected = null)
        {
            // Always returns a list, never null; it is empty when the chosen tree is null or has
            // no locations.
            var result = new List<BaseTestViewItem>();
            ObservableCollection<LocationViewItem> locations = null;
            switch (reportViewType)
            {
                case ReportViewType.Report:
                    locations = Locations;
                    break;
                case ReportViewType.ExportReport:
                    locations = ExportLocations;
                    break;
            }

            var items = new List<BaseTestViewItem>();
            if (locations != null
                && locations.Any())
            {
                foreach (var item in locations)
                {
                    if (item != null)
                    {
                        // Flattens every location's test items into one list; null locations are
                        // skipped.
                        items.AddRange(item.GetTestViewItems());
                    }
                }

                if (isSelected != null)
                {
                    // With a value given, keeps only items whose IsSelected matches it; with null,
                    // every item is returned.
                    result = items.Where(it => it.IsSelected == isSelected.Value).ToList();
                }
                else
                {
                    result = items;
                }
            }
            return result;
        }

        #region Add / Remove

        /// <summary>
        /// Add all the items to export
        /// </summary>
        private void AddAllItemsToExport()
        {
            // Takes every item currently shown in the filtered report tree, whether or not it is
            // already on the export list.
            var exportItems = GetViewItems(ReportViewType.Report);
            if (exportItems != null
                && exportItems.Any())
            {
                AddToExport(exportItems);
            }
        }

        /// <summary>
        /// Remove all the items from export
        /// </summary>
        private void RemoveAllItemsFromExport()
        {
            var exportItems = GetViewItems(ReportViewType.ExportReport);
            if (exportItems != null
                && exportItems.Any())
            {
                RemoveFromExport(exportItems);
            }
        }

        /// <summary>
        /// Add items to export.
        /// </summary>
        /// <param name="items">Items to add</param>
        private void AddToExport(List<BaseTestViewItem> items)
        {
            // An empty or null list changes nothing and raises no notifications.
            if (items != null && items.Any())
            {
                // Works on a copy of the export location list; the util adds each item into it,
                // and the result is wrapped in a new collection so the ExportLocations setter
                // raises its change.
                var exportLocations = ExportLocations.ToList();
                foreach (var item in items)
                {
                    // Marks the report item directly; SyncReportsFromExportReports below
                    // recomputes the same flag from the export tree by Guid.
                    item.IsOnExportList = true;
                    _reportListDataUtil.AddToExport(exportLocations, item);
                }
                ResetIsSelected();

                ExportLocations = new ObservableCollection<LocationViewItem>(
                    exportLocations.OrderBy(it => it.DeviceLocation));
                SyncReportsFromExportReports();
                RaisePropertyChanged(nameof(Locations));
                RaisePropertyChanged(nameof(ExportLocations));
                RaisePropertyChanged(nameof(HasNoReportRecords));
                RaisePropertyChanged(nameof(HasNoExportReportsRecords));
                CommandsRaiseCanExecuteChangedDispatcher();
            }
        }

        /// <summary>
        /// Remove items from export.
        /// </summary>
        /// <param name="items">Items to remove</param>
        private void RemoveFromExport(List<BaseTestViewItem> items)
        {
            // Returns without changes when either the items to remove or the export tree is empty.
            if (items != null && items.Any()
                && ExportLocations != null && ExportLocations.Any())
            {
                var exportLocations = ExportLocations.ToList();
                foreach (var item in items)
                {
                    _reportListDataUtil.RemoveFromExport(exportLocations, item);
                }
                // Runs after all removals, on the copied list, before it is published through the
                // ExportLocations setter.
                _reportListDataUtil.CleanExportLocationList(exportLocations);

                ExportLocations = new ObservableCollection<LocationViewItem>(
                    exportLocations.OrderBy(it => it.DeviceLocation));
                // Clears IsOnExportList on report items whose Guid no longer appears in the export
                // tree.
                SyncReportsFromExportReports();
                RaisePropertyChanged(nameof(Locations));
                RaisePropertyChanged(nameof(ExportLocations));
                RaisePropertyChanged(nameof(HasNoReportRecords));
                RaisePropertyChanged(nameof(HasNoExportReportsRecords));
                CommandsRaiseCanExecuteChangedDispatcher();
                ResetIsSelected();
            }
        }

        /// <summary>
        /// Clears the selection in both trees, raising change notifications after each.
        /// </summary>
        private void ResetIsSelected()
        {

            ResetIsSelected(ReportViewType.Report);
            RaisePropertyChanged(nameof(Locations));
            ResetIsSelected(ReportViewType.ExportReport);
            RaisePropertyChanged(nameof(ExportLocations));
        }


        /// <summary>
        /// Reset all items to be unselected.
        /// </summary>
        /// <param name="viewType">The type of report.</param>
        public void ResetIsSelected(ReportViewType viewType)
        {
            // Only items currently marked selected are touched.
            foreach (var viewItem in GetViewItems(viewType, isSelected: true))
            {
                viewItem.IsSelected = false;
            }
        }

        /// <summary>
        /// Mark every item as exported that is in ExportItems.
        /// </summary>
        public void SyncReportsFromExportReports()
        {
            // Matching is by Guid, so a report item counts as exported when any export item
            // carries the same Guid.
            var exportGuids = GetViewItems(ReportViewType.ExportReport).ConvertAll(x => x.Guid);
            var viewItems = GetViewItems(ReportViewType.Report);
            if (viewItems != null && viewItems.Count > 0)
            {
                foreach (var viewItem in viewItems)
                {
                    // Sets the flag in both directions, so items removed from the export list
                    // become addable again.
                    viewItem.IsOnExportList = exportGuids.Contains(viewItem.Guid);
                }
            }
        }

        private async void AddToExport(ExportPreselectionType type)
        {
            // None does nothing; any other type runs the preselection over the sensors allowed by
            // the current filters.
            if (type != ExportPreselectionType.None)
            {
                AreExportReportsLoading = true;
                RaisePropertyChanged(nameof(HasNoExportReportsRecords));
                ResetIsSelected();
                CommandsRaiseCanExecuteChangedDispatcher();

                // get all sensor
                var sensors = _reportListDataUtil.GetSensorViewItems(ReportViewType.Report,
                    _qualityCheckSummariesAt, SelectedLocationId, SelectedDeviceGuid, SelectedSensorGuid);
                var sensorGuids = new List<Guid>();

                foreach (SensorViewItem sensor in sensors)
                {
                    if (sensor is null)
                        continue;

                    // Null sensor values and Guid.Empty are skipped, so only concrete hardware
                    // sets are preselected.
                    if (sensor.Value != null)
                    {
                        if (sensor.Value != Guid.Empty)
                        {
                            sensorGuids.Add(sensor.Value.Value);
                        }
                    }
                }

                // get the quality checks for export
                var start = DateTime.Now;
                var queryQC = await Task.Run(() => GetQualityCheckSummaries(sensorGuids, type));
                LogTime(start, "SUM Preselection");

                // Stays zero when nothing matches; the success notification is still shown with
                // that count.
                int countExportItems = 0;

                if (queryQC.Any())
                {
                    var exportLocations = ExportLocations.ToList();
                    countExportItems = queryQC.Count();
                    int sortOrder = 0;
                    foreach (var item in queryQC)
                    {
                        // sortOrder is the position of the item in the preselection sequence,
                        // starting at 0 for the first acceptance test.
                        _reportListDataUtil.AddToExport(exportLocations, item, sortOrder++);
                    }
                    ExportLocations = new ObservableCollection<LocationViewItem>(
                        exportLocations.OrderBy(it => it.DeviceLocation));
                    SyncReportsFromExportReports();
                    RaisePropertyChanged(nameof(ExportLocations));
                    RaisePropertyChanged(nameof(HasNoExportReportsRecords));
                }
                var message = string.Format(Resources.Properties.Resources.ReportListAddToExportList, countExportItems);
                _notificationService.ShowSuccess(message);
                // Cleared only after the notification; the export commands stay disabled until
                // then through their AreExportReportsLoading checks.
                AreExportReportsLoading = false;
                CommandsRaiseCanExecuteChangedDispatcher();
            }
        }

        #endregion

        /// <summary>
        /// OnWorkflowStepTerminated
        /// </summary>
        /// <param name="terminatedWorkflowStep">the terminatedWorkflowStep</param>
        private void OnWorkflowStepTerminated(IWorkflowStep terminatedWorkflowStep)
        {
            // Only the step that was active at construction counts; termination of any other step
            // is ignored.
            if (terminatedWorkflowStep == _activeWorkflowStep)
            {
                // With KeepAlive false, the next Initialize reloads the data, and the host may
                // drop this instance.
                KeepAlive = false;
                _workflowJournal.WorkflowStepTerminated -= OnWorkflowStepTerminated;
                _settingsService.UnsubscribeSettingsChanged<RegionSettings>(RegionSettings_SettingsChanged);
            }
        }

        private void LogTime(DateTime start, string method, int level = 0)
        {
            LogTime(start, method, "", level);
        }

        private void LogTime(DateTime start, string method, string parameters, int level = 0)
        {
            var prefix = string.Empty;
            // Level 0 gets "+++", a positive level gets that many dashes: level 1 gives "-", level
            // 3 gives "---".
            if (level == 0)
            {
                prefix = "+++";
            }
            else
            {
                for (int i = 0; i < level; i++)
                {
                    prefix += "-";
                }
            }

            if (!string.IsNullOrEmpty(parameters))
            {
                parameters = "> " + parameters;
            }

            // Fixed-width format: elapsed milliseconds right-aligned in 6 characters, prefix
            // padded to 4 and method name padded to 28, followed by the parameters.
            _log.Info($"{TimeUtil.GetTimeSpanTotalMilliseconds(start),6} ms | {prefix,-4}{method,-28} {parameters}");
        }

        #region Commands

        public void RefreshCommands()
        {
            CommandsRaiseCanExecuteChangedDispatcher();
        }

        internal void CommandsRaiseCanExecuteChangedDispatcher()
        {
            // Invoke runs the refresh synchronously on the UI thread, so can-execute changes reach
            // the controls from any calling thread.
            Application.Current.Dispatcher.Invoke(CommandsRaiseCanExecuteChanged);
        }

        private void CommandsRaiseCanExecuteChanged()
        {
            // RetryCommand is not refreshed because its check always returns true.
            ResetFiltersCommand?.RaiseCanExecuteChanged();
            ShowReportCommand?.RaiseCanExecuteChanged();
            PreselectionCommand?.RaiseCanExecuteChanged();
            AddAllItemsToExportCommand?.RaiseCanExecuteChanged();
            AddSelectionToExportCommand?.RaiseCanExecuteChanged();
            RemoveSelectionFromExportCommand?.RaiseCanExecuteChanged();
            RemoveAllItemsFromExportCommand?.RaiseCanExecuteChanged();
            BackCommand?.RaiseCanExecuteChanged();
            ExportCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Init command (retry).
        /// </summary>
        public DelegateCommand RetryCommand { get; }

        /// <summary>
        /// Initialize itself decides whether to load again, based on _isInitialized and KeepAlive.
        /// </summary>
        private void OnRetry()
        {
            Initialize();
        }

        private static bool CanRetry()
        {
            return true;
        }

        /// <summary>
        /// Filter command.
        /// </summary>
        public DelegateCommand<ReportListFilterType?> ResetFiltersCommand { get; }

        private void OnResetFilters(ReportListFilterType? type)
        {
            // Suppresses the UpdateReports each cleared selection would trigger; the location,
            // device and sensor lists are still rebuilt by the setters' cascade.
            _preventUpdate = true;

            if (type.HasValue)
            {
                switch (type.Value)
                {
                    // Clearing a filter level also clears the levels below it; All additionally
                    // restores the default date range instead of removing it.
                    case ReportListFilterType.All:
                        SelectedLocationItem = null;
                        SelectedDeviceItem = null;
                        SelectedSensorItem = null;
                        SetDefaultDateTimes();
                        break;
                    case ReportListFilterType.Location:
                        SelectedLocationItem = null;
                        SelectedDeviceItem = null;
                        SelectedSensorItem = null;
                        break;
                    case ReportListFilterType.Device:
                        SelectedDeviceItem = null;
                        SelectedSensorItem = null;
                        break;
                    case ReportListFilterType.Sensor:
                        SelectedSensorItem = null;
                        break;
                    case ReportListFilterType.DateFrom:
                        DateTimeFrom = null;
                        break;
                    case ReportListFilterType.DateTo:
                        // Null bypasses the end-of-day snap in the DateTimeTo setter, so no upper
                        // date bound applies.
                        DateTimeTo = null;
                        break;
                    case ReportListFilterType.Dates:
                        DateTimeFrom = null;
                        DateTimeTo = null;
                        break;
                }
            }

            // One report rebuild covers all the changes made above.
            _preventUpdate = false;
            UpdateReports();
            CommandsRaiseCanExecuteChangedDispatcher();
        }

        private bool CanResetFilters(ReportListFilterType? type)
        {
            var result = false;
            // Disabled while loading, initializing, before the first successful load, or when no
            // filter type is given.
            if (AreReportsLoading == false
                && IsInitializing == false
                && _isInitialized
                && type.HasValue)
            {
                switch (type.Value)
                {
                    case ReportListFilterType.All:
                        // All is enabled when any selection is set or either date differs from its
                        // default; the defaults follow the clock, so they are recomputed here.
                        result = SelectedDeviceGuid != null ||
                                 SelectedSensorGuid != null ||
                                 string.IsNullOrEmpty(SelectedLocationId) == false ||
                                 DateTimeFrom != DateTimeFromDefault ||
                                 DateTimeTo != DateTimeToDefault;
                        break;
                    case ReportListFilterType.Location:
                        result = string.IsNullOrEmpty(SelectedLocationId) == false;
                        break;
                    case ReportListFilterType.Device:
                        result = SelectedDeviceGuid != null;
                        break;
                    case ReportListFilterType.Sensor:
                        result = SelectedSensorGuid != null;
                        break;
                    case ReportListFilterType.DateFrom:
                        result = DateTimeFrom != null;
                        break;
                    case ReportListFilterType.DateTo:
                        result = DateTimeTo != null;
                        break;
                    case ReportListFilterType.Dates:
                        result = DateTimeTo != null || DateTimeFrom != null;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Show report command.
        /// </summary>
        public DelegateCommand<BaseTestViewItem> ShowReportCommand { get; }

        /// <summary>
        /// Called after the ShowReport command was executed.
        /// </summary>
        /// <param name="viewItem">The view item.</param>
        public void OnShowReport(BaseTestViewItem viewItem)
        {
            if (viewItem != null)
            {
                var parameters = new NavigationParameters
                {
                    { "ReportViewItem", viewItem }
                };

                // The clicked item travels under the key "ReportViewItem" to the ShowReportStep
                // workflow step.
                _workflowManager.PerformWorkflowStep<ShowReportStep, NavigationParameters>(parameters);

            }
            else
            {
                _log.Error("OnShowReport ViewItem is null");
            }
        }

        /// <summary>
        /// Check if 'ShowReportCommand' can be executed.
        /// </summary>
        /// <returns>Whether it can be executed.</returns>
        private static bool CanShowReport(BaseTestViewItem viewItem)
        {
            return true;
        }

        /// <summary>
        /// Pre selection command.
        /// </summary>
        public DelegateCommand<ExportPreselectionType?> PreselectionCommand { get; }

        /// <summary>
        /// Called after the OnPreselection command was executed.
        /// </summary>
        /// <param name="type"></param>
        public void OnPreselection(ExportPreselectionType? type)
        {
            if (type.HasValue)
            {
                // Runs the preselection, whose async void body continues after this method
                // returns.
                AddToExport(type.Value);
            }
        }
        private bool CanPreselection(ExportPreselectionType? type)
        {
            // Requires the region flag set by UpdatePreselectionAvailable and no preselection
            // already running.
            return !AreExportReportsLoading && _isPreSelectionAvailable;
        }

        /// <summary>
        /// Add all items to export to the 'ExportLocations'
        /// </summary>
        public DelegateCommand AddAllItemsToExportCommand { get; }

        /// <summary>
        /// Called after the OnAddAllItemsToExport command was executed.
        /// </summary>
        private void OnAddAllItemsToExport()
        {
            AddAllItemsToExport();
        }

        /// <summary>
        /// Check if OnAddAllItemsToExport command can be executed.
        /// </summary>
        /// <returns>Whether it can be executed.</returns>
        private bool CanAddAllItemsToExport()
        {
            var result = false;
            if (AreExportReportsLoading == false)
            {
                var viewItems = GetViewItems(ReportViewType.Report);
                if (viewItems != null
                    && viewItems.Any()
                    && AreReportsLoading == false)
                {
                    // Enabled only when at least one shown report item is not yet on the export
                    // list.
                    result = viewItems.Where(it => it.IsOnExportList == false).ToList().Count > 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Add selected items to export to the 'ExportLocations'
        /// </summary>
        public DelegateCommand AddSelectionToExportCommand { get; }

        /// <summary>
        /// Called after the AddSelectionToExport command was executed.
        /// </summary>
        public void OnAddSelectionToExport()
        {
            // Takes only the report items the user has marked selected.
            var exportItems = GetViewItems(ReportViewType.Report, true);
            AddToExport(exportItems);
        }

        /// <summary>
        /// Check if OnAddSelectionToExport command can be executed.
        /// </summary>
        /// <returns>Whether it can be executed.</returns>
        public bool CanAddSelectionToExport()
        {
            var result = false;
            if (AreExportReportsLoading == false && IsInitializing == false)
            {
                var exportItems = GetViewItems(ReportViewType.Report, true);
                if (exportItems != null && exportItems.Any())
                {
                    // Disabled when every selected item is already on the export list.
                    result = exportItems.Where(it => it.IsOnExportList == false).ToList().Count > 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Remove selected items from export to the 'ExportLocations'
        /// </summary>
        public DelegateCommand RemoveSelectionFromExportCommand { get; }

        /// <summary>
        /// Called after the OnRemoveSelectionFromExport command was executed.
        /// </summary>
        private void OnRemoveSelectionFromExport()
        {
            var exportItems = GetViewItems(ReportViewType.ExportReport, true);
            RemoveFromExport(exportItems);
        }

        /// <summary>
        /// Check if OnRemoveSelectionFromExport command can be executed.
        /// </summary>
        /// <returns>Whether it can be executed.</returns>
        private bool CanRemoveSelectionFromExport()
        {
            var result = false;
            if (AreExportReportsLoading == false)
            {
                var exportItems = GetViewItems(ReportViewType.ExportReport, true);
                // Counts selected items in the export tree, not in the report tree.
                result = exportItems != null && exportItems.Count > 0;
            }
            return result;
        }

        /// <summary>
        /// Remove all items from export to the 'ExportLocations'.
        /// </summary>
        public DelegateCommand RemoveAllItemsFromExportCommand { get; }

        /// <summary>
        /// Called after the OnRemoveAllItemsFromExport command was executed.
        /// </summary>
        private void OnRemoveAllItemsFromExport()
        {
            RemoveAllItemsFromExport();
        }

        /// <summary>
        /// Check if OnRemoveAllItemsFromExport command can be executed.
        /// </summary>
        /// <returns>Whether it can be executed.</returns>
        private bool CanRemoveAllItemsFromExport()
        {
            var result = false;
            if (AreExportReportsLoading == false)
            {
                var exportItems = GetViewItems(ReportViewType.ExportReport);
                result = exportItems != null && exportItems.Any();
            }
            return result;
        }

        /// <summary>
        /// Back command.
        /// </summary>
        public DelegateCommand BackCommand { get; }

        /// <summary>
        /// Called after the OnBack command was executed.
        /// </summary>
        private void OnBack()
        {
            _workflowManager.GoBack();
        }

        /// <summary>
        /// Export command.
        /// </summary>
        public DelegateCommand ExportCommand { get; }

        /// <summary>
        /// Called after the OnExport command was executed.
        /// </summary>
        private void OnExport()
        {
            var exportReports = GetViewItems(ReportViewType.ExportReport);
            var parameters = new NavigationParameters
            {
                {"SelectedItems", exportReports}
            };
            var result = _dialogService.ShowDialog<ExportReportsView>(parameters);

            // The export list is cleared only after an Ok result; any other result leaves it
            // unchanged.
            if (result != ModalDialogResult.Ok)
            {
                return;
            }
            RemoveAllItemsFromExport();
        }

        /// <summary>
        /// Check if OnExport command can be executed.
        /// </summary>
        /// <returns>Whether it can be executed.</returns>
        private bool CanExport()
        {
            var result = false;
            if (AreExportReportsLoading == false)
            {
                // Counts export locations rather than test items, relying on RemoveFromExport's
                // clean-up step to remove locations that have emptied.
                result = ExportLocations != null && ExportLocations.Count > 0;
            }
            return result;
        }

        #endregion
    }
}
