/*
 * Loads quality-check summaries through QualityCheckLoader, narrows them by a date range and by
 * cascading location, device and sensor filters, and lets the user move chosen rows into a
 * separate export list. A date-range change pushes the bounds into the loader and refilters
 * asynchronously; each text filter refilters synchronously and rebuilds the next filter's choices
 * from the rows then shown. Command guards are re-evaluated through UpdateCommands after the rows
 * or the export list change. Reports open via the workflow manager, exports via a dialog, and
 * handlers are detached once the workflow step active at construction terminates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using VelnoLin.Fundamentals.UI.Controls.Extensions;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Common.Tools.Threading;
using Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems;
using Evvovik.DeviceManager.Internal.XrayModule.ReportListNew.DateRangeSelector;
using Evvovik.DeviceManager.Internal.XrayModule.ReportExport;
using Evvovik.DeviceManager.Internal.XrayModule.WorkflowSteps;
using Evvovik.DeviceManager.XrayModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew
{
    public class ReportListViewModel : BindableBase, INavigationAware, IKeepAlive
    {
        /// <summary>
        /// Rows currently shown after filtering; they are cleared and refilled on filter or date
        /// changes and are the source for the three filter choice lists.
        /// </summary>
        public RangeNotificationObservableCollection<IQualityCheckViewModel> QualityCheckSummaries { get; }
        /// <summary>
        /// Items chosen for export, held as QualityCheckExportViewModel wrappers built in
        /// AddSelectionToExport.
        /// </summary>
        public RangeNotificationObservableCollection<IQualityCheckViewModel> ExportQualityCheckSummaries { get; }
        public RangeNotificationObservableCollection<string> LocationFilterItems { get; }
        public RangeNotificationObservableCollection<string> DeviceFilterItems { get; }
        public RangeNotificationObservableCollection<string> SensorFilterItems { get; }

        public DelegateCommand<IQualityCheckViewModel> ShowQualityCheckCommand { get; }
        public DelegateCommand BackCommand { get; }
        public DelegateCommand ExportCommand { get; }
        public DelegateCommand RetryCommand { get; }
        public DelegateCommand<IList> AddSelectionToExportCommand { get; }
        public DelegateCommand<IList> RemoveSelectionFromExportCommand { get; }
        public DelegateCommand<FilterType?> ResetFilterCommand { get; }
        public AsyncCommand AutomaticReportSelectionCommand { get; }
        public AsyncCommand ShowMoreReportsCommand { get; }

        private readonly QualityCheckLoader _qualityCheckLoader;
        private readonly IWorkflowJournal _workflowJournal;
        private readonly IDialogService _dialogService;
        private readonly IWorkflowManager _workflowManager;
        private readonly ISettingsService _settingsService;
        private readonly ILogger<ReportListViewModel> _logger;
        /// <summary>
        /// Workflow step that was active when this view model was built; OnWorkflowStepTerminated
        /// compares against it by reference.
        /// </summary>
        private readonly IWorkflowStep _activeWorkflowStep;

        private bool _isLoading;
        private bool _showContent;
        private bool _hasError;
        private string _errorMessage;
        private string _locationFilter;
        private string _deviceFilter;
        private string _sensorFilter;
        private IDateRange _dateRange;
        private bool _isInitialized;
        /// <summary>
        /// Set during the asynchronous fetch in FilterDataAsync when the loader must load, and
        /// during ShowMoreReports and automatic selection; the add, remove and automatic-selection
        /// guards return false while it is true.
        /// </summary>
        private bool _isFilterLoading;
    
        public bool KeepAlive { get; set; } = true;

        public ReportListViewModel(
            QualityCheckLoader qualityCheckLoader,
            IWorkflowJournal workflowJournal,
            IDialogService dialogService,
            IWorkflowManager workflowManager,
            ISettingsService settingsService,
            ILogger<ReportListViewModel> logger)
        {
            _qualityCheckLoader = qualityCheckLoader;
            _workflowJournal = workflowJournal;
            _dialogService = dialogService;
            _workflowManager = workflowManager;
            _settingsService = settingsService;
            _logger = logger;

            ShowQualityCheckCommand = new DelegateCommand<IQualityCheckViewModel>(ShowQualityCheck);
            BackCommand = new DelegateCommand(GoBack);
            ExportCommand = new DelegateCommand(Export, CanExport);
            RetryCommand = new DelegateCommand(Retry);
            AddSelectionToExportCommand = new DelegateCommand<IList>(AddSelectionToExport, CanAddSelectionToExport);
            RemoveSelectionFromExportCommand = new DelegateCommand<IList>(RemoveSelectionFromExport, CanRemoveSelectionFromExport);
            ResetFilterCommand = new DelegateCommand<FilterType?>(ResetFilter);
            AutomaticReportSelectionCommand = new AsyncCommand(SelectReportsAutomatically, CanSelectReportsAutomatically);
            ShowMoreReportsCommand = new AsyncCommand(ShowMoreReports, CanShowMoreReports);

            QualityCheckSummaries = new RangeNotificationObservableCollection<IQualityCheckViewModel>();
            ExportQualityCheckSummaries = new RangeNotificationObservableCollection<IQualityCheckViewModel>();
            LocationFilterItems = new RangeNotificationObservableCollection<string>();
            DeviceFilterItems = new RangeNotificationObservableCollection<string>();
            SensorFilterItems = new RangeNotificationObservableCollection<string>();

            // The custom entry starts as today and is later replaced in place by SetCustomRange
            // rather than changed, since RangeCustom only has getters.
            DateRanges = new ObservableCollection<IDateRange>
            {
                new RangeToday(), new RangeYesterday(), new RangeLast30Days(), new RangeLastSixMonths(),
                new RangeLastYear(), new RangeLastThreeYears(), new RangeLastTenYears(), new RangeCustom(DateTime.Now, DateTime.Now)
            };
            // Assigning the range here already runs the setter, so the loader gets its bounds and
            // an asynchronous filter pass starts during construction.
            DateRange = DateRanges.First(it => it is RangeLastYear);

            workflowJournal.WorkflowStepTerminated += OnWorkflowStepTerminated;
            _activeWorkflowStep = _workflowJournal.GetActiveStep();
            _settingsService.SubscribeSettingsChanged<RegionSettings>(RegionSettingsSettingsChanged);
        }
    
        public bool IsFilterLoading
        {
            get => _isFilterLoading;
            set => SetProperty(ref _isFilterLoading, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public bool ShowContent
        {
            get => _showContent;
            set => SetProperty(ref _showContent, value);
        }

        public bool HasError
        {
            get => _hasError;
            set => SetProperty(ref _hasError, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public string LocationFilter
        {
            get => _locationFilter;
            set
            {
                // SetProperty returns false for an equal value, so reassigning the same location
                // does nothing; otherwise the loader filter is applied and the device choices are
                // rebuilt from the narrowed rows.
                if (SetProperty(ref _locationFilter, value))
                {
                    _qualityCheckLoader.LocationFilter = value;
                    FilterData();
                    UpdateDeviceFilterItems();
                }
            }
        }

        public string DeviceFilter
        {
            get => _deviceFilter;
            set
            {
                if (SetProperty(ref _deviceFilter, value))
                {
                    _qualityCheckLoader.DeviceFilter = value;
                    FilterData();
                    // Only the sensor choices depend on the device; the location choices stay as
                    // they are.
                    UpdateSensorFilterItems();
                }
            }
        }

        public string SensorFilter
        {
            get => _sensorFilter;
            set
            {
                if (SetProperty(ref _sensorFilter, value))
                {
                    _qualityCheckLoader.SensorFilter = value;
                    FilterData();
                }
            }
        }
    
        public DateTime DateFrom
        {
            // With no range selected, both bounds fall back to DateTime.MinValue.
            get => DateRange?.From ?? default;
            // Only the day part is kept, and SetCustomFromDate switches the selection to the
            // custom range.
            set => SetCustomFromDate(value.Date);
        }

        public DateTime DateTo
        {
            get => DateRange?.To ?? default;
            set
            {
                var dateTo = value.AddDays(1).AddSeconds(-1); // To is not available, so add 1 day and subtract 1 second to be able to pick days before
                // Example: a picked day at midnight becomes 23:59:59 of that day here; RangeCustom
                // drops the time and rebuilds the same end-of-day value.
                SetCustomToDate(dateTo);
            }
        }

        public IDateRange DateRange
        {
            get => _dateRange;
            set
            {
                // Null is ignored, so once a range is assigned one stays selected.
                if (value == null) return;

                if (SetProperty(ref _dateRange, value))
                {
                    // DateFrom and DateTo read through the new range, so the loader receives its
                    // end-of-day bounds before the filter pass.
                    _qualityCheckLoader.DateFrom = DateFrom;
                    _qualityCheckLoader.DateTo = DateTo;
                    RaisePropertyChanged(nameof(DateFrom));
                    RaisePropertyChanged(nameof(DateTo));
                    // Location choices are rebuilt only after the asynchronous filter finishes,
                    // posted through UIDispatcherContext because the continuation may run on a
                    // pool thread.
                    FilterDataAsync()
                        .ContinueWith(_ => UIDispatcherContext.BeginInvoke(UpdateLocationFilterItems));
                }
            }
        }

        public ObservableCollection<IDateRange> DateRanges { get; }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // After a failed load the flag stays false, so the next navigation to this view tries
            // again.
            if (!_isInitialized)
            {
                // The returned task is not awaited; LoadDataWithUi catches its own exceptions.
                LoadDataWithUi();
            }
        }

        public void OnNavigatedFrom()
        {
            _settingsService.UnsubscribeSettingsChanged<RegionSettings>(RegionSettingsSettingsChanged);
        }

        private async Task LoadDataWithUi()
        {
            try
            {
                IsLoading = true;
                HasError = false;
                _logger.Info("Start loading data");
                
                await LoadData();
                
                ShowContent = true;
                // Set only after a load that threw nothing, so a kept-alive instance is not
                // reloaded on later navigation.
                _isInitialized = true;
            }
            catch (Exception e)
            {
                _logger.Error("Error while loading data from Sidexis", e);
                // Any exception type ends up with this connection message.
                ErrorMessage = $"{Resources.ConnectionError}: {Resources.SidexisConnectionFailed}";
                HasError = true;
            }
            finally
            {
                IsLoading = false;
            }
        }

        private async Task LoadData()
        {
            var data = await _qualityCheckLoader.Load();
            // The raw load result is shown only until FilterDataAsync replaces it with the
            // filtered set.
            QualityCheckSummaries.AddRange(data);
            await FilterDataAsync();
            // Location choices come from the filtered rows, so they only offer locations found in
            // the current date range.
            UpdateLocationFilterItems();
            UpdateCommands();
        }

        private void Retry()
        {
            LoadDataWithUi();
        }

        private void UpdateLocationFilterItems()
        {
            var currentLocationFilter = LocationFilter;

            LocationFilterItems.Clear();
            // Choices reflect the rows shown now, deduplicated with default string equality; a
            // null location would also appear as an item.
            var locationItems = QualityCheckSummaries.Select(it => it.DeviceLocation).Distinct();
            LocationFilterItems.AddRange(locationItems);

            // Reassigning an unchanged value is a no-op in the setter, so this only takes effect
            // if LocationFilter changed while the list was rebuilt.
            if (LocationFilterItems.Contains(currentLocationFilter))
            {
                LocationFilter = currentLocationFilter;
            }
        }
    
        private void UpdateDeviceFilterItems()
        {
            var currentDeviceFilter = DeviceFilter;

            DeviceFilterItems.Clear();
            var deviceItems = QualityCheckSummaries.Select(it => it.DeviceName).Distinct();
            DeviceFilterItems.AddRange(deviceItems);

            if (DeviceFilterItems.Contains(currentDeviceFilter))
            {
                DeviceFilter = currentDeviceFilter;
            }
        }

        private void UpdateSensorFilterItems()
        {
            var currentSensorFilter = SensorFilter;

            SensorFilterItems.Clear();
            // Sensor choices come from the hardware set names of the rows left after the device
            // filter.
            var sensorItems = QualityCheckSummaries.Select(it => it.HardwareSetName).Distinct();
            SensorFilterItems.AddRange(sensorItems);

            if (SensorFilterItems.Contains(currentSensorFilter))
            {
                SensorFilter = currentSensorFilter;
            }
        }

        private void SetCustomToDate(DateTime to)
        {
            // An unchanged end is ignored. If the new end lies before the current start, the start
            // moves to it, e.g. start on day 10 and new end on day 5 give a custom range of day 5
            // to day 5.
            if (DateRange.To != to)
            {
                var from = to >= DateRange.From ? DateRange.From : to;
                SetCustomRange(new RangeCustom(from, to));
            }
        }

        private void SetCustomFromDate(DateTime from)
        {
            if (DateRange.From != from)
            {
                // Mirror of SetCustomToDate: a start after the current end pulls the end up to
                // that start, and RangeCustom stretches it to 23:59:59 of that day.
                var to = from <= DateRange.To ? DateRange.To : from;
                SetCustomRange(new RangeCustom(from, to));
            }
        }

        private void SetCustomRange(IDateRange dateRange)
        {
            if (dateRange == null)
            {
                throw new ArgumentNullException(nameof(dateRange));
            }

            // DateRanges must hold a RangeCustom entry or First throws. Replacing it keeps its
            // list position, and assigning a new instance makes SetProperty see a change and
            // refilter.
            var rangeCustom = DateRanges.First(it => it is RangeCustom);
            var indexOfCustomRange = DateRanges.IndexOf(rangeCustom);
            DateRanges[indexOfCustomRange] = dateRange;
            DateRange = DateRanges[indexOfCustomRange];
        }

        private async Task FilterDataAsync()
        {
            try
            {
                // When the loader must fetch, the list is emptied and the guards re-evaluated
                // first, so stale rows cannot be added to the export during the fetch.
                if (_qualityCheckLoader.MustLoadData())
                {
                    IsFilterLoading = true;
                    QualityCheckSummaries.Clear();
                    UpdateCommands();
                }
                var filteredData = await _qualityCheckLoader.FilterDataAsync();
                QualityCheckSummaries.Clear();
                QualityCheckSummaries.AddRange(filteredData);
                IsFilterLoading = false;
                UpdateCommands();
            }
            catch (Exception ex)
            {
                // Errors are turned into the error state here instead of propagating to the
                // awaiting caller.
                HandleApiException(ex);
            }
            finally
            {
                // Repeated here so the loading flag also clears after a failure.
                IsFilterLoading = false;
            }
        }

        private void HandleApiException(Exception e)
        {
            _logger.Error("Error while loading / filtering data from Sidexis", e);
            ErrorMessage = $"{Resources.ConnectionError}: {Resources.SidexisConnectionFailed}";
            HasError = true;
            ShowContent = false;
        }

        private void FilterData()
        {
            // Runs the loader's synchronous FilterData and replaces the rows; there is no loading
            // flag or catch here, so exceptions reach the filter setter.
            var filteredData = _qualityCheckLoader.FilterData();
            QualityCheckSummaries.Clear();
            QualityCheckSummaries.AddRange(filteredData);
            UpdateCommands();
        }

        private async Task ShowMoreReports()
        {
            try
            {
                IsFilterLoading = true;
                QualityCheckSummaries.Clear();
                UpdateCommands();
                // RemoveTimeFilter returns the loader, so the fetch runs without date bounds; the
                // result is used only to find the oldest report.
                var data = await _qualityCheckLoader
                    .RemoveTimeFilter()
                    .FilterDataAsync();

                // On an empty result Min throws InvalidOperationException, which lands in the
                // catch and shows the error state.
                var oldestReportDate = data.Min(it => it.CreationDate);
                // DateFrom and DateTo each replace the custom range and start their own filter
                // pass through the DateRange setter; the start is set first, so the later end
                // keeps it.
                DateFrom = oldestReportDate;
                DateTo = DateTime.Now;
            }
            catch (Exception ex)
            {
                HandleApiException(ex);
            }
            finally
            {
                IsFilterLoading = false;
            }
        }

        private bool CanShowMoreReports()
        {
            return _qualityCheckLoader.CanShowMoreData();
        }
        private void AddSelectionToExport(IList selection)
        {
            // Only enabled rows are wrapped, so the capacity is an upper bound; the cast throws if
            // the selection holds other types.
            var itemsToAdd = new List<QualityCheckExportViewModel>(selection.Count);
            foreach (var qualityCheckViewModel in selection.Cast<IQualityCheckViewModel>())
            {
                if (qualityCheckViewModel.IsEnabled)
                {
                    var exportViewModel = new QualityCheckExportViewModel(qualityCheckViewModel);
                    itemsToAdd.Add(exportViewModel);
                }
            }
            ExportQualityCheckSummaries.AddRange(itemsToAdd);
            UpdateCommands();
        }

        private void RemoveSelectionFromExport(IList selection)
        {
            var itemsToRemove = new List<QualityCheckExportViewModel>();
            foreach (var selectedItem in selection)
            {
                // The selection must contain export wrappers; the direct cast throws for anything
                // else.
                var exportViewModel = (QualityCheckExportViewModel) selectedItem;
                itemsToRemove.Add(exportViewModel);
                exportViewModel.IsEnabled = false;
            }
            ExportQualityCheckSummaries.RemoveRange(itemsToRemove);
            UpdateCommands();
        }
    
        private bool CanAddSelectionToExport(IList arg)
        {
            // Adding needs at least one enabled row in the shown list and no running fetch.
            return !IsFilterLoading && QualityCheckSummaries?.Any(it => it.IsEnabled) == true;
        }

        private bool CanRemoveSelectionFromExport(IList arg)
        {
            return !IsFilterLoading && ExportQualityCheckSummaries?.Any() == true;
        }

        private void UpdateCommands()
        {
            // Re-evaluates the guards of all five commands whose availability depends on rows,
            // export list or loading state.
            AddSelectionToExportCommand.RaiseCanExecuteChanged();
            RemoveSelectionFromExportCommand.RaiseCanExecuteChanged();
            ExportCommand.RaiseCanExecuteChanged();
            AutomaticReportSelectionCommand.RaiseCanExecuteChanged();
            ShowMoreReportsCommand.RaiseCanExecuteChanged();
        }

        private void ShowQualityCheck(IQualityCheckViewModel qualityCheckViewModel)
        {
            var viewItem = ToViewItem(qualityCheckViewModel);
            var parameters = new NavigationParameters {{"ReportViewItem", viewItem}};
            // The summary is wrapped into a view item and passed on under the navigation key
            // ReportViewItem.
            _workflowManager.PerformWorkflowStep<ShowReportStep, NavigationParameters>(parameters);
        }

        private static BaseTestViewItem ToViewItem(IQualityCheckViewModel qualityCheckViewModel)
        {
            BaseTestViewItem viewItem;

            // Acceptance tests and constancy tests get different view item types; both use the
            // Report view type.
            if (qualityCheckViewModel.IsAcceptanceTest)
            {
                viewItem = new AcceptanceTestViewItem(qualityCheckViewModel.QualityCheckSummary, ReportViewType.Report);
            }
            else
            {
                viewItem = new ConstancyTestViewItem(qualityCheckViewModel.QualityCheckSummary, ReportViewType.Report);
            }
            return viewItem;
        }

        private void Export()
        {
            var reports = ExportQualityCheckSummaries.Select(it => ToViewItem(it)).ToList();
            var parameters = new NavigationParameters {{"SelectedItems", reports}};
            // Modal dialog; only an Ok result empties the export list, any other result keeps the
            // selection.
            var result = _dialogService.ShowDialog<ExportReportsView>(parameters, false);
            var isDialogAccepted = result == ModalDialogResult.Ok;
            if (isDialogAccepted)
            {
                // Each export item is marked disabled before the list is cleared.
                ExportQualityCheckSummaries.ForEach(it => it.IsEnabled = false);
                ExportQualityCheckSummaries.Clear();
                UpdateCommands();
            }
        }

        private void ResetFilter(FilterType? filterType)
        {
            if (filterType == null)
            {
                // Null is rejected before the switch, which only handles FilterType values.
                throw new ArgumentOutOfRangeException(nameof(filterType), filterType, null);
            }

            switch (filterType)
            {
                // Date filter types are ignored by this command.
                case FilterType.None:
                case FilterType.DateFrom:
                case FilterType.DateTo:
                case FilterType.Dates:
                    return;
                case FilterType.All:
                    // Cleared in location, device, sensor order: each setter refilters and
                    // rebuilds the next choice list, and a value already null is a no-op. All
                    // behaves exactly like Location.
                    LocationFilter = null;
                    DeviceFilter = null;
                    SensorFilter = null;
                    UpdateLocationFilterItems();
                    break;
                case FilterType.Location:
                    LocationFilter = null;
                    DeviceFilter = null;
                    SensorFilter = null;
                    UpdateLocationFilterItems();
                    break;
                case FilterType.Device:
                    // Resetting the device also clears the sensor, because the sensor choices
                    // depend on it.
                    DeviceFilter = null;
                    SensorFilter = null;
                    UpdateDeviceFilterItems();
                    break;
                case FilterType.Sensor:
                    SensorFilter = null;
                    UpdateSensorFilterItems();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(filterType), filterType, null);
            }
        }

        private async Task SelectReportsAutomatically()
        {
            try
            {
                IsFilterLoading = true;
                UpdateCommands();
                // The preselection works through the same loader; its result goes to
                // AddSelectionToExport, which skips disabled rows.
                var radiationAgencyPreselection = new GermanRadiationAgencyPreSelection(_qualityCheckLoader, _logger);
                var selectedViewModels = (IList) await radiationAgencyPreselection.Select();
                AddSelectionToExport(selectedViewModels);
            }
            catch (Exception exception)
            {
                // Failures are only logged; HasError and ErrorMessage are not touched.
                _logger.Error("Error while preparing preselection for radiation agency", exception);
            }
            finally
            {
                IsFilterLoading = false; 
                UpdateCommands();
            }
        }

        private bool CanSelectReportsAutomatically()
        {
            if (IsFilterLoading)
            {
                return false;
            }

            // Settings are loaded on each guard query, so a requery raised by
            // RegionSettingsSettingsChanged picks up the new region.
            var regionSettings = _settingsService.LoadSettings<RegionSettings>();
            if (string.IsNullOrEmpty(regionSettings?.RegionInfoCode))
            {
                return false;
            }
            // Only region code DE, in any letter case, enables automatic selection; null or empty
            // codes return false above.
            return regionSettings.RegionInfoCode.Equals("DE", StringComparison.InvariantCultureIgnoreCase);
        }
    
        private void RegionSettingsSettingsChanged(object sender, SettingsChangedEventsArgs<RegionSettings> e)
        {
            AutomaticReportSelectionCommand.RaiseCanExecuteChanged();
        }

        private bool CanExport()
        {
            // Unlike the add and remove guards, export does not check IsFilterLoading.
            return ExportQualityCheckSummaries.Any();
        }

        private void GoBack()
        {
            _workflowManager.GoBack();
        }

        private void OnWorkflowStepTerminated(IWorkflowStep terminatedWorkflowStep)
        {
            // Reference comparison with the step captured in the constructor; on a match the view
            // model stops keeping itself alive and detaches both subscriptions, so the journal and
            // settings service no longer reference it.
            if (terminatedWorkflowStep == _activeWorkflowStep)
            {
                KeepAlive = false;
                _workflowJournal.WorkflowStepTerminated -= OnWorkflowStepTerminated;
                _settingsService.UnsubscribeSettingsChanged<RegionSettings>(RegionSettingsSettingsChanged);
            }
        }
    }
}
