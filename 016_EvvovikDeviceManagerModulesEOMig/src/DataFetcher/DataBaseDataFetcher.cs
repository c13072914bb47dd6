/*
 * Loads every device and attaches to each hardware set its quality checks, grouped as acceptance
 * tests with their constancy tests. GetData fetches the devices once and then runs one
 * quality-check query per device, so the number of calls grows with the device count. Within one
 * device's results, checks with no AcceptanceTestGuid become acceptance tests of the hardware set
 * with the matching Guid. GetConstanyTests collects the checks that point at each acceptance test.
 * The returned list holds the fetched device objects, changed in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.DataFetcher
{
    internal class DataBaseDataFetcher : IDataBaseDataFetcher
    {
        private readonly IDeviceDataFetcher _deviceDataFetcher;
        private readonly IQualityCheckReportService _qualityCheckReportService;

        public DataBaseDataFetcher(IDeviceDataFetcher deviceDataFetcher,
            IQualityCheckReportService qualityCheckReportService)
        {
            _deviceDataFetcher = deviceDataFetcher;
            _qualityCheckReportService = qualityCheckReportService;
        }

        public async Task<List<DeviceInfo>> GetData()
        {
            var devices = await _deviceDataFetcher.GetDevices().ConfigureAwait(false);

            foreach (var device in devices)
            {
                var qualityChecks =
                    await _qualityCheckReportService.GetQualityChecksAsync(true, deviceId: device.Guid)
                        .ConfigureAwait(false);

                foreach (var hardwareSet in device.HardwareSets)
                {
                    // An acceptance test is a check with no AcceptanceTestGuid whose
                    // HardwareSetGuid equals this set's Guid. Checks that do have an
                    // AcceptanceTestGuid reach the result only through GetConstanyTests. The
                    // device's whole check list is passed on, so constancy tests are matched by
                    // parent id alone, not by hardware set.
                    var acceptanceTests = qualityChecks
                        .Where(it => !it.AcceptanceTestGuid.HasValue && it.HardwareSetGuid == hardwareSet.Guid)
                        .Select(it => new AcceptanceQualityCheckInfo(it.Guid, it.CreationDate, it.Description,
                            it.IsDeleted,
                            hardwareSet, GetConstanyTests(it.Guid, qualityChecks), null, it.Interval, it.Standard,
                            it.Comment)).ToList();
                    // Replaces whatever the hardware set held before. A set with no matching
                    // checks ends up with an empty list, not null.
                    hardwareSet.QualityChecks = acceptanceTests;
                }
            }

            return devices;
        }

        /// <summary>
        /// Returns every check whose AcceptanceTestGuid equals the given id, with the hardware set
        /// and the next argument passed as null. For example, with check A (no parent) and checks B
        /// and C (parent A), a call for A yields B and C. The list is scanned once for each
        /// acceptance test.
        /// </summary>
        private IReadOnlyCollection<ConstancyQualityCheckInfo> GetConstanyTests(Guid acceptanceTestId,
            IEnumerable<QualityCheckSummary> qualityChecks)
        {
            return new ReadOnlyCollection<ConstancyQualityCheckInfo>(qualityChecks
                .Where(it => it.AcceptanceTestGuid != null && it.AcceptanceTestGuid == acceptanceTestId).Select(
                    it => new ConstancyQualityCheckInfo(it.Guid, it.CreationDate, it.Description, it.IsDeleted, null,
                        null, it.Interval, it.Standard, it.Comment)).ToList());
        }
    }
}
