/*
 * Builds a preselected list of quality checks for each hardware set. Select calls RemoveTimeFilter
 * and then FilterDataAsync on the loader, keeps only checks whose standard Guid matches one of
 * three fixed ids, and groups the rest by hardware set Guid. From each group it takes the newest
 * acceptance test by CreationDate. It then adds up to three of that test's newest constancy tests
 * with Interval 30, and its newest constancy test with Interval 365. Groups without an acceptance
 * test are logged as a warning and skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew
{
    /// <summary>
    /// Generates a special selection of quality checks including
    /// the last acceptance test, the last 3 constancy tests 
    /// of the last acceptance test and the last constancy test of last year.
    /// </summary>
    internal class GermanRadiationAgencyPreSelection
    {
        private readonly QualityCheckLoader _qualityCheckLoader;
        private readonly ILogger _logger;
        /// <summary>
        /// GetDataAsync drops every check whose standard Guid equals none of these three ids.
        /// </summary>
        private readonly Guid _din3DStandardId = new Guid("60FE2566-8E97-48CF-8508-0B0739F76B38");
        private readonly Guid _din2DStandardId = new Guid("C297D00B-E8E6-4C8F-B4CF-B14AB1DBE34F");
        private readonly Guid _din2DIntraoralStandardId = new Guid("9aad6da3-408a-4aad-9eb5-50342da6d6c4");

        public GermanRadiationAgencyPreSelection(QualityCheckLoader qualityCheckLoader, ILogger logger)
        {
            _qualityCheckLoader = qualityCheckLoader;
            _logger = logger;
        }

        /// <summary>
        /// The result is one flat list: for each hardware set, the acceptance test, then its
        /// Interval 30 constancy tests newest first, then the Interval 365 one. Hardware sets
        /// follow the order in which their first check appears in the loaded data.
        /// </summary>
        public async Task<IList<IQualityCheckViewModel>> Select()
        {
          
            var filteredGroupedData = GetGroupedHardwareSets(await GetDataAsync());
            
            var qualityCheckViewModels = new List<IQualityCheckViewModel>();
            foreach (var groupedData in filteredGroupedData)
            {
                var lastAt = groupedData.Where(it => it.IsAcceptanceTest).OrderByDescending(it => it.CreationDate)
                    .FirstOrDefault();
                if (lastAt == null)
                {
                    _logger.Warn($"Could not find an acceptance test for the hardware set with Guid '{groupedData.Key}'. Skipping further preselection for this hardware set.");
                    continue;
                }

                qualityCheckViewModels.Add(lastAt);
                // Only constancy tests whose AcceptanceTestGuid equals the chosen acceptance
                // test's Guid count here. Two matches give two entries, and a null Interval
                // matches neither 30 nor 365.
                var lastCts = groupedData.Where(it => it.IsAcceptanceTest == false &&
                                                      it.Interval == 30 &&
                                                      it.QualityCheckSummary.AcceptanceTestGuid == lastAt.QualityCheckSummary.Guid)
                    .OrderByDescending(it => it.CreationDate).Take(3);
                qualityCheckViewModels.AddRange(lastCts);

                var lastYearCt = groupedData.Where(it => it.IsAcceptanceTest == false &&
                                                         it.Interval == 365 &&
                                                         it.QualityCheckSummary.AcceptanceTestGuid == lastAt.QualityCheckSummary.Guid)
                    .OrderByDescending(it => it.CreationDate).FirstOrDefault();
                if (lastYearCt != null)
                {
                    qualityCheckViewModels.Add(lastYearCt);
                }
            }

            return qualityCheckViewModels;
        }

        private async Task<List<IQualityCheckViewModel>> GetDataAsync()
        {
            var loadedData = await _qualityCheckLoader.RemoveTimeFilter().FilterDataAsync();
            var data = loadedData
                .Where(it => it.QualityCheckSummary.Standard.Guid.Equals(_din3DStandardId)
                             || it.QualityCheckSummary.Standard.Guid.Equals(_din2DStandardId)
                             || it.QualityCheckSummary.Standard.Guid.Equals(_din2DIntraoralStandardId))
                .ToList();
            return data;
        }

        private static IEnumerable<IGrouping<Guid, IQualityCheckViewModel>> GetGroupedHardwareSets(
            IEnumerable<IQualityCheckViewModel> data)
        {
            return data.GroupBy(it => it.QualityCheckSummary.HardwareSetGuid);
        }
    }
}
