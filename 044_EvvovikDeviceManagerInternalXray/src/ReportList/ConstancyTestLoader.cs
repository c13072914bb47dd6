/*
 * Loads constancy-type quality check summaries from the report service, page by page. Several
 * consecutive pages are requested at once, and the next batch is fetched recursively only while
 * the last page of a batch comes back full. From the combined list it keeps only entries that have
 * a standard and a non-empty device location, device name and hardware set name. Any entry without
 * an interval gets one parsed from a bracketed token in its description.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Xray;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList
{
    internal class ConstancyTestLoader
    {
        private readonly IQualityCheckReportService _qualityCheckReportService;

        public ConstancyTestLoader(IQualityCheckReportService qualityCheckReportService)
        {
            _qualityCheckReportService = qualityCheckReportService;
        }

        public async Task<IList<QualityCheckSummary>> Load()
        {
            // Starts at page 0 with pages of 1000, three at a time; ToList runs the Select once,
            // which changes the kept summaries in place.
            var result = (await GetConstancyTests(1000, 0, 3))
                .Where(it => it.Standard != null
                             && !string.IsNullOrEmpty(it.DeviceLocation)
                             && !string.IsNullOrEmpty(it.DeviceName)
                             && !string.IsNullOrEmpty(it.HardwareSetName))
                .Select(it =>
                {
                    if (!IsIntervalSet(it))
                    {
                        it.Interval = TryGetIntervalFromDescription(it.Description);
                    }
                    return it;
                });

            return result.ToList();
        }
        
        private static bool IsIntervalSet(QualityCheckSummary summary)
        {
            return summary.Interval.HasValue;
        }

        /// <summary>
        /// Returns null for an empty description, a description without a bracket, an empty token
        /// or text that does not parse.
        /// </summary>
        private static int? TryGetIntervalFromDescription(string description)
        {
            if (string.IsNullOrEmpty(description))
            {
                return null;
            }

            // For "A [B] C" the split yields "A ", "B", " C", so index 1 is the text after the
            // first bracket of either kind.
            var split = description.Split('[', ']');

            if (split.Length < 2)
            {
                return null;
            }

            var intervalString = split[1];

            if (string.IsNullOrEmpty(intervalString))
            {
                return null;
            }

            // TryParse also accepts numeric text, so "[3]" gives 3.
            if (System.Enum.TryParse<ConstancyTestInterval>(intervalString, out var interval))
            {
                return (int)interval;
            }

            return null;
        }

        private async Task<IList<QualityCheckSummary>> GetConstancyTests(int pageSize, int pageIndexStart, int degreeOfParallelism)
        {
            var returnValue = new List<QualityCheckSummary>();

            var ctTasks = GetConstancyTestTasks(pageSize, pageIndexStart, degreeOfParallelism).ToList();
            // Awaiting the whole batch first means the awaits below finish at once and results are
            // added in page order.
            await Task.WhenAll(ctTasks);
            var lastTask = ctTasks.Last();

            foreach (var ctTask in ctTasks)
            {
                var result = await ctTask;
                returnValue.AddRange(result);

                // With three pages of 1000 covering pages 0–2, a full page 2 makes the next call
                // fetch pages 3–5.
                if (ctTask.Equals(lastTask) && result.Count() >= pageSize)
                {
                    var nextTasksResponse = await GetConstancyTests(pageSize, pageIndexStart + degreeOfParallelism, degreeOfParallelism);
                    returnValue.AddRange(nextTasksResponse);
                }
            }

            return returnValue;
        }

        private IList<Task<IEnumerable<QualityCheckSummary>>> GetConstancyTestTasks(
            int chunkSize, int pageIndexStart, int degreeOfParallelism)
        {
            var returnValue = new List<Task<IEnumerable<QualityCheckSummary>>>();
            // Requests are started without awaiting, so all pages of the batch run together.
            for (var i = 0; i < degreeOfParallelism; i++)
            {
                returnValue.Add(
                    _qualityCheckReportService.GetQualityChecksAsync(
                        pageSize: chunkSize,
                        pageIndex: pageIndexStart + i,
                        returnTotalResultCount: true,
                        type: QualityCheckType.Constancy));
            }
            return returnValue;
        }
    }
}
