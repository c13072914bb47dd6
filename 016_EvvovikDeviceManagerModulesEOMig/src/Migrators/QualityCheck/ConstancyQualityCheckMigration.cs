/*
 * Migrates one constancy test along the same path as acceptance tests: fetch the stored quality
 * check data, migrate the report, then update the test inside the standard creation guard. It also
 * maps the stored interval onto ConstancyTestInterval and stores that value as an integer on the
 * test. Unlike the acceptance path there is no delete step, and every exception is logged and
 * reported as false.
 */
using System;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Order.OrderInfos;
using Evvovik.DeviceManager.API.V1.Xray;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.DataFetcher;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Extensions;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report;
using QualityCheckInfo = Evvovik.Acquisition.Common.Defines.Order.OrderInfos.QualityCheckInfo;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.QualityCheck
{
    internal class ConstancyQualityCheckMigration : IConstancyQualityCheckMigration
    {
        private readonly IReportMigration _reportMigration;
        private readonly IQualityCheckReportService _qualityCheckReportService;
        private readonly QualityCheckStandardCreationGuard _qualityCheckStandardCreationGuard;
        private readonly IQualityCheckDataFetcher _qualityCheckDataFetcher;

        public ConstancyQualityCheckMigration(IReportMigration reportMigration,
            IQualityCheckReportService qualityCheckReportService,
            QualityCheckStandardCreationGuard qualityCheckStandardCreationGuard,
            IQualityCheckDataFetcher qualityCheckDataFetcher)
        {
            _reportMigration = reportMigration;
            _qualityCheckReportService = qualityCheckReportService;
            _qualityCheckStandardCreationGuard = qualityCheckStandardCreationGuard;
            _qualityCheckDataFetcher = qualityCheckDataFetcher;
        }

        public async Task<bool> Start(ConstancyQualityCheckInfo constancyQualityCheckInfo,
            IMigrationLogger logger)
        {
            logger.Info("Migrating constancy test {constancyTest}", constancyQualityCheckInfo);
            
            try
            {
                QualityCheckInfo qualityCheckInfo = await _qualityCheckDataFetcher
                    .GetStoredQualityCheckInfo(constancyQualityCheckInfo.Guid, logger)
                    .ConfigureAwait(false);

                // The report is migrated first, and a failure returns false before the test's
                // standard or interval is set.
                bool success = await _reportMigration.Start(constancyQualityCheckInfo.Guid, qualityCheckInfo, logger)
                    .ConfigureAwait(false);

                if (!success)
                {
                    logger.Warn("Could not migrate report. Aborting migration of constancy test.");
                    return false;
                }

                QualityCheckStandard qualityCheckStandard = qualityCheckInfo.GetDevManQualityCheckStandard();

                // Standard and interval are assigned before entering the guard, so only the server
                // update runs inside it.
                constancyQualityCheckInfo.Standard = qualityCheckStandard;
                // An unsupported interval throws only after the report has been migrated, so the
                // run fails with the report step already done.
                ConstancyTestInterval interval = GetInterval(qualityCheckInfo.QualityCheckType.Interval);
                // The enum is stored as its integer value, so this field depends on the numeric
                // values of ConstancyTestInterval.
                constancyQualityCheckInfo.Interval = (int)interval;

                // The guard's scope is disposed right after the update, even when the update
                // throws.
                using (await _qualityCheckStandardCreationGuard.Check(qualityCheckStandard).ConfigureAwait(false))
                {
                    await _qualityCheckReportService.UpdateQualityCheckAsync(constancyQualityCheckInfo)
                        .ConfigureAwait(false);
                }

                logger.Info("Constancy test migrated successfully");

                return true;
            }
            catch (Exception ex)
            {
                // Failures in fetching, report migration, interval mapping or the update all end
                // up here.
                logger.Error(ex, "Failed to migrate constancy test");
                return false;
            }
        }

        /// <summary>
        /// Yearly maps to Annually, while Monthly and Weekly keep their names; any other Interval
        /// throws ArgumentOutOfRangeException, which Start turns into false.
        /// </summary>
        private ConstancyTestInterval GetInterval(Interval interval)
        {
            switch (interval)
            {
                case Interval.Yearly:
                    return ConstancyTestInterval.Annually;

                case Interval.Monthly:
                    return ConstancyTestInterval.Monthly;

                case Interval.Weekly:
                    return ConstancyTestInterval.Weekly;

                default:
                    throw new ArgumentOutOfRangeException(nameof(interval), interval, null);
            }
        }
    }
}
