/*
 * Loads acceptance and constancy quality checks from the report service, places each acceptance
 * test's constancy tests directly after it in one sort order, and filters the result by date range
 * and by location, device and hardware set. Load must run first. It fills the summary lists,
 * records the downloaded date window and builds the view-model cache keyed by Guid.
 * FilterDataAsync later fetches only the constancy tests outside that window, merges them and
 * rebuilds the cache, reusing existing view models. FilterData then filters the cache in memory.
 */
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Common.Tools.Data;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew
{
    public class QualityCheckLoader
    {
        /// <summary>
        /// Cache of view models keyed by summary Guid, rebuilt on each load. The GetOrCreate
        /// methods reuse its entries, so row objects and their IsEnabled state survive a rebuild.
        /// </summary>
        private IDictionary<Guid, IQualityCheckViewModel> _qualityCheckViewModels;
        private readonly IQualityCheckReportService _qualityCheckReportService;
        private readonly ILogger<QualityCheckLoader> _logger;
        /// <summary>
        /// Date window already fetched for constancy tests; FilterDataAsync only widens it, never
        /// narrows it.
        /// </summary>
        private DateTime _downloadedDataMax;
        private DateTime _downloadedDataMin;

        /// <summary>
        /// Acceptance tests are fetched once, with no date range, and reused for every rebuild.
        /// </summary>
        private IEnumerable<QualityCheckSummary> _acceptanceTests;
        private List<QualityCheckSummary> _constancyTests;

        public QualityCheckLoader(IQualityCheckReportService qualityCheckReportService, ILogger<QualityCheckLoader> logger)
        {
            _qualityCheckReportService = qualityCheckReportService;
            _logger = logger;
        }

        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public string SensorFilter { get; set; }
        public string DeviceFilter { get; set; }
        public string LocationFilter { get; set; }

        public async Task<IEnumerable<IQualityCheckViewModel>> Load()
        {
            var sw = Stopwatch.StartNew();

            // Both requests start before either is awaited, so they run concurrently.
            var ctTask = LoadConstancyTests(DateFrom, DateTo);
            var atTask = LoadAcceptanceTests();

            _constancyTests = (await ctTask.ConfigureAwait(false)).ToList();
            _acceptanceTests = await atTask.ConfigureAwait(false);

            _downloadedDataMin = DateFrom;
            _downloadedDataMax = DateTo;

            var sortStopwatch = Stopwatch.StartNew();
            _qualityCheckViewModels = CreateStackedListWithSortInfo(_acceptanceTests, _constancyTests);
            // The first logged time covers fetching and building; the second covers only building
            // the sorted cache.
            _logger.Info("Loaded {count} quality checks in {ellapsed}ms, took {ellapsed1} ms to sort.", _qualityCheckViewModels.Count, sw.ElapsedMilliseconds, sortStopwatch.ElapsedMilliseconds);
            return _qualityCheckViewModels.Values;
        }

        private async Task<IEnumerable<QualityCheckSummary>> LoadAcceptanceTests()
        {
            var result = await _qualityCheckReportService.GetQualityChecksAsync(onlyCheckLeaveOvers: true, type: QualityCheckType.Acceptance).ConfigureAwait(false);

            // Summaries lacking a standard, location, device name or hardware set name are
            // dropped, so later sorting and filtering only see filled keys.
            return result.Where(it => it.Standard != null && !String.IsNullOrEmpty(it.DeviceLocation) && !String.IsNullOrEmpty(it.DeviceName) && !String.IsNullOrEmpty(it.HardwareSetName));
        }

        private async Task<IEnumerable<QualityCheckSummary>> LoadConstancyTests(DateTime? dateFrom, DateTime? dateTo)
        {
            var result = await _qualityCheckReportService
                .GetQualityChecksAsync(onlyCheckLeaveOvers: true,
                                       startDate: dateFrom == DateTime.MinValue ? null : dateFrom,
                                       endDate: dateTo == DateTime.MaxValue ? null : dateTo,
                                       type: QualityCheckType.Constancy).ConfigureAwait(false);

            return result.Where(it => it.Standard != null && !String.IsNullOrEmpty(it.DeviceLocation) && !String.IsNullOrEmpty(it.DeviceName) && !String.IsNullOrEmpty(it.HardwareSetName));
        }

        private QualityCheckViewModel GetOrCreateConstancyTestViewModel(QualityCheckSummary ct)
        {
            // Returns the cached instance only when the entry for this Guid is a plain
            // QualityCheckViewModel. Otherwise a new one wraps the summary. A reused instance
            // keeps the summary it was created with.
            if (_qualityCheckViewModels != null && _qualityCheckViewModels.TryGetValue(ct.Guid, out var it))
            {
                if (it is QualityCheckViewModel qc)
                {
                    return qc;
                }
            }

            return new QualityCheckViewModel(ct);
        }

        /// <summary>
        /// Builds the flat, ordered dictionary: acceptance tests sorted by location, device and
        /// hardware set, then newest first, each followed by its own constancy tests in the same
        /// order. Constancy tests whose acceptance test is not in atList get no entry. Example:
        /// acceptance test A with two constancy tests gets SortOrder 0, its tests get 1 and 2, and
        /// the next acceptance test gets 3.
        /// </summary>
        private IDictionary<Guid, IQualityCheckViewModel> CreateStackedListWithSortInfo(IEnumerable<QualityCheckSummary> atList, IEnumerable<QualityCheckSummary> ctList)
        {
            var orderedList = new Dictionary<Guid, IQualityCheckViewModel>();
            // Create a lookup dictionary between at guid and list of ct
            var ctDict = ctList.GroupBy(it => it.AcceptanceTestGuid)
                .ToDictionary(it => it.Key, it => it);

            var sortOrder = 0;
            foreach (var atSummary in atList.OrderBy(it => it.DeviceLocation)
                .ThenBy(it => it.DeviceName)
                .ThenBy(it => it.HardwareSetName)
                .ThenByDescending(it => it.CreationDate))
            {
                var at = GetOrCreateAcceptanceTestViewModel(atSummary);
                at.SortOrder = sortOrder++;
                // Dictionary.Add throws on a duplicate guid, so constancy tests from overlapping
                // downloads are added to the cache only once.
                orderedList.Add(atSummary.Guid, at);
                if (ctDict.TryGetValue(atSummary.Guid, out var ctSummaryGroup))
                {
                    // The span of this group's constancy test dates is what
                    // IsAcceptanceTestAndCtsInDateRange checks against the range.
                    at.MaxCtDate = ctSummaryGroup.Max(it => it.CreationDate);
                    at.MinCtDate = ctSummaryGroup.Min(it => it.CreationDate);
                    foreach (var ctSummary in ctSummaryGroup.OrderBy(it => it.DeviceLocation)
                        .ThenBy(it => it.DeviceName)
                        .ThenBy(it => it.HardwareSetName)
                        .ThenByDescending(it => it.CreationDate))
                    {
                        var ct = GetOrCreateConstancyTestViewModel(ctSummary);
                        ct.SortOrder = sortOrder++;
                        orderedList.Add(ctSummary.Guid, ct);
                    }
                }
            }

            return orderedList;
        }


        /// <summary>
        /// Same reuse rule as for constancy tests, but only for cached
        /// AcceptanceQualityCheckViewModel entries.
        /// </summary>
        private AcceptanceQualityCheckViewModel GetOrCreateAcceptanceTestViewModel(QualityCheckSummary summary)
        {
            if (_qualityCheckViewModels != null &&
                _qualityCheckViewModels.TryGetValue(summary.Guid, out var cachedViewModel))
            {
                if (cachedViewModel is AcceptanceQualityCheckViewModel acceptanceViewModel)
                {
                    return acceptanceViewModel;
                }
            }

            return new AcceptanceQualityCheckViewModel(summary);
        }

        /// <summary>
        /// Filters the cache in memory without fetching; before Load it returns an empty list. An
        /// item stays if its CreationDate lies within DateFrom..DateTo inclusive, or if it is an
        /// acceptance test whose constancy span overlaps that range. Location, device and hardware
        /// set must then match exactly, each passed to WhereIf with a flag that is false when that
        /// filter is null or empty. Row order follows dictionary enumeration; SortOrder carries the
        /// intended order.
        /// </summary>
        public List<IQualityCheckViewModel> FilterData()
        {
            if (_qualityCheckViewModels == null)
            {
                return new List<IQualityCheckViewModel>(0);
            }

            return _qualityCheckViewModels
                .Select(it => it.Value)
                .Where(it => IsAcceptanceTestAndCtsInDateRange(it) || (it.CreationDate >= this.DateFrom && it.CreationDate <= this.DateTo))
                .WhereIf(!string.IsNullOrEmpty(LocationFilter), it => it.DeviceLocation == LocationFilter)
                .WhereIf(!string.IsNullOrEmpty(DeviceFilter), it => it.DeviceName == DeviceFilter)
                .WhereIf(!string.IsNullOrEmpty(SensorFilter), it => it.HardwareSetName == SensorFilter)
                .ToList();
        }

        public async Task<List<IQualityCheckViewModel>> FilterDataAsync()
        {
            if (_qualityCheckViewModels == null)
            {
                return new List<IQualityCheckViewModel>(0);
            }

            // Check if criteria has changed to much to use the local data
            if (MustLoadData())
            {
                // Fetches only the two edges outside the downloaded window. Example: with a window
                // of Jan 1–Jan 31 and a new range of Dec 15–Feb 10, it fetches Dec 15–Jan 1 and
                // Jan 31–Feb 10, and the window becomes Dec 15–Feb 10. The shared boundary dates
                // can return tests already held, hence the Guid check below.
                var ctsEarlier = await LoadConstancyTests(DateFrom, _downloadedDataMin);
                var ctsLater = await LoadConstancyTests(_downloadedDataMax, DateTo);

                _downloadedDataMin = DateFrom < _downloadedDataMin ? DateFrom : _downloadedDataMin;
                _downloadedDataMax = DateTo > _downloadedDataMax ? DateTo : _downloadedDataMax;

                // Each ToList runs the Guid check against the list as it was before that AddRange,
                // so tests already held are skipped.
                _constancyTests.AddRange(ctsEarlier.Where(ct => !_constancyTests.Any(x => x.Guid == ct.Guid)).ToList());
                _constancyTests.AddRange(ctsLater.Where(ct => !_constancyTests.Any(x => x.Guid == ct.Guid)).ToList());

                // Rebuilds the cache from the merged list; acceptance tests are not fetched again.
                _qualityCheckViewModels = CreateStackedListWithSortInfo(_acceptanceTests, _constancyTests);
            }

            return FilterData();
        }

        /// <summary>
        /// An acceptance test qualifies when the span from its earliest to its latest constancy
        /// test date overlaps the range, also when its constancy tests straddle the range.
        /// </summary>
        private bool IsAcceptanceTestAndCtsInDateRange(IQualityCheckViewModel it)
        {
            if (it is AcceptanceQualityCheckViewModel at && at.MinCtDate <= DateTo && at.MaxCtDate >= DateFrom)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when the requested range reaches past the downloaded window, for example DateFrom
        /// Dec 15 with a window starting Jan 1.
        /// </summary>
        public bool MustLoadData()
        {
            if (DateFrom < _downloadedDataMin || DateTo > _downloadedDataMax)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tells whether widening the date range could show more rows, and is false when no
        /// constancy tests are held. When the whole time range is already downloaded, it is true
        /// only if the current range is narrower than the span of held constancy test dates. For
        /// any other window, unfetched dates may hold more tests, so it is true.
        /// </summary>
        public bool CanShowMoreData()
        {
            if (_constancyTests == null || !_constancyTests.Any())
            {
                return false;
            }

            if (_downloadedDataMin == DateTime.MinValue && _downloadedDataMax == DateTime.MaxValue)
            {
                var min = _constancyTests.Min(it => it.CreationDate);
                var max = _constancyTests.Max(it => it.CreationDate);
                return DateFrom > min || DateTo < max;
            }

            return true;
        }

        /// <summary>
        /// Opens the date range to MinValue..MaxValue, which the loader sends to the service as
        /// open bounds, and returns this so calls can be chained.
        /// </summary>
        public QualityCheckLoader RemoveTimeFilter()
        {
            this.DateFrom = DateTime.MinValue;
            this.DateTo = DateTime.MaxValue;

            return this;
        }
    }

}
