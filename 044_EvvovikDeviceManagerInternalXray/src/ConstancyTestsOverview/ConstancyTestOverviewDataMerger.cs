/*
 * Indexes acceptance-test summaries by hardware set and constancy-test summaries by their
 * acceptance test, then for given hardware sets picks the newest acceptance test per standard.
 * Each pick is mapped into an info object that carries its hardware set and its mapped constancy
 * tests as children. Both lookups are built once in the constructor and only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Evvovik.DeviceManager.API.V1.Xray.QualityCheckStandards;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.Internal.XrayModule.ConstancyTestsOverview
{
    internal class ConstancyTestOverviewDataMerger
    {
        private readonly IMapper _mapper;
        private readonly Dictionary<Guid, IGrouping<Guid, QualityCheckSummary>> _acceptanceTestsByHwSet;
        private readonly Dictionary<Guid?, IGrouping<Guid?, QualityCheckSummary>> _constancyTestsByAccTest;

        public ConstancyTestOverviewDataMerger(IEnumerable<QualityCheckSummary> acceptanceTests, IEnumerable<QualityCheckSummary> constancyTests)
        {
            var mapperConfiguration = new MapperConfiguration(cfg =>
            {
                cfg.CreateMap<QualityCheckSummary, AcceptanceQualityCheckInfo>();
                cfg.CreateMap<QualityCheckSummary, ConstancyQualityCheckInfo>();
            });
            _mapper = mapperConfiguration.CreateMapper();
            // GroupBy yields one group per distinct key, so ToDictionary cannot meet a duplicate
            // here; each entry holds every summary for that hardware set.
            _acceptanceTestsByHwSet = acceptanceTests.GroupBy(summary => summary.HardwareSetGuid)
                .ToDictionary(grouping => grouping.Key);
            _constancyTestsByAccTest = constancyTests.GroupBy(summary => summary.AcceptanceTestGuid)
                .ToDictionary(grouping => grouping.Key);
        }

        internal IEnumerable<AcceptanceQualityCheckInfo> GetLatestsAcceptanceTestsForEachHardwareSet(
            IEnumerable<HardwareSetInfo> hardwareSets)
        {
            // Hardware sets without acceptance tests are dropped first, which keeps the indexer in
            // GetLatestAcceptanceTests from failing; the result is lazy and repeats the mapping on
            // each enumeration.
            return hardwareSets
                .Where(hw => _acceptanceTestsByHwSet.ContainsKey(hw.Guid))
                .SelectMany(GetLatestAcceptanceTests);
        }

        private IEnumerable<AcceptanceQualityCheckInfo> GetLatestAcceptanceTests(HardwareSetInfo hardwareSet)
        {
            return _acceptanceTestsByHwSet[hardwareSet.Guid]
                .GroupBy(qc => qc.Standard.Guid)
                .Select(group => group.OrderByDescending(info => info.CreationDate).FirstOrDefault())
                .Select(qcheck => BuildAcceptanceQualityCheckInfoObject(hardwareSet, qcheck));
        }

        private AcceptanceQualityCheckInfo BuildAcceptanceQualityCheckInfoObject(HardwareSetInfo hardwareSet, QualityCheckSummary latestQualityCheckSummaries)
        {
            var accTestQCheckInfo = _mapper.Map<AcceptanceQualityCheckInfo>(latestQualityCheckSummaries);
            accTestQCheckInfo.HardwareSet = hardwareSet;

            // With no matching constancy tests Children becomes an empty list, never null, so
            // callers can enumerate it directly.
            if (_constancyTestsByAccTest.ContainsKey(accTestQCheckInfo.Guid))
            {
                var summaries = _constancyTestsByAccTest[accTestQCheckInfo.Guid].ToList();
                var consQChecks = _mapper.Map<List<ConstancyQualityCheckInfo>>(summaries);
                accTestQCheckInfo.Children = consQChecks;
            }
            else
            {
                accTestQCheckInfo.Children = new List<ConstancyQualityCheckInfo>();
            }

            return accTestQCheckInfo;
        }
    }
}
