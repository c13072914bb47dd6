/*
 * Migrates one acceptance test: it loads the stored quality check data by the test's Guid,
 * migrates its report, then sets the standard derived from that data and updates the test. Finally
 * it deletes the test when it is flagged as deleted. A failed report migration stops the run
 * before the test is touched, and every exception is logged and returned as false.
 */
using System;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines.Order.OrderInfos;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.DataFetcher;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Extensions;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report;
using QualityCheckInfo = Evvovik.Acquisition.Common.Defines.Order.OrderInfos.QualityCheckInfo;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.QualityCheck
{
    internal class AcceptanceQualityCheckMigration : IAcceptanceQualityCheckMigration
    {
        private readonly IQualityCheckReportService _qualityCheckReportService;
        private readonly IQualityCheckDataFetcher _qualityCheckDataFetcher;
        private readonly QualityCheckStandardCreationGuard _qualityCheckStandardCreationGuard;
        private readonly IReportMigration _reportMigration;

        public AcceptanceQualityCheckMigration(
            IQualityCheckReportService qualityCheckReportService,
            IQualityCheckDataFetcher qualityCheckDataFetcher,
            QualityCheckStandardCreationGuard qualityCheckStandardCreationGuard,
            IReportMigration reportMigration)
        {
            _qualityCheckReportService = qualityCheckReportService;
            _qualityCheckDataFetcher = qualityCheckDataFetcher;
            _qualityCheckStandardCreationGuard = qualityCheckStandardCreationGuard;
            _reportMigration = reportMigration;
        }

        public async Task<bool> Start(AcceptanceQualityCheckInfo acceptanceQualityCheckInfo,
            IMigrationLogger logger)
        {
            logger.Info("Start migrating acceptance test {at}", acceptanceQualityCheckInfo);

            try
            {
                // ConfigureAwait(false) drops the captured synchronization context, so code after
                // each await need not run on the caller's thread.
                QualityCheckInfo qualityCheckInfo = await _qualityCheckDataFetcher
                    .GetStoredQualityCheckInfo(acceptanceQualityCheckInfo.Guid, logger)
                    .ConfigureAwait(false);

                // Do this BEFORE standard handling.
                bool success = await _reportMigration.Start(acceptanceQualityCheckInfo.Guid, qualityCheckInfo, logger)
                    .ConfigureAwait(false);

                // Returning false here leaves the test without its update, and the caller sees a
                // failure.
                if (!success)
                {
                    logger.Warn("Could not migrate report. Aborting migration of acceptance test.");
                    return false;
                }

                // The standard comes from the stored data, not from the incoming test info.
                QualityCheckStandard qualityCheckStandard = qualityCheckInfo.GetDevManQualityCheckStandard();

                // The standard is set and the update runs inside the scope the guard's Check
                // returns for this standard; that scope is disposed right after, even when the
                // update throws.
                using (await _qualityCheckStandardCreationGuard.Check(qualityCheckStandard).ConfigureAwait(false))
                {
                    acceptanceQualityCheckInfo.Standard = qualityCheckStandard;

                    await _qualityCheckReportService.UpdateQualityCheckAsync(acceptanceQualityCheckInfo)
                        .ConfigureAwait(false);
                }

                // The delete call runs only when the stored test is marked deleted, so a deleted
                // test stays deleted and an active test stays active after migration.
                if (acceptanceQualityCheckInfo.IsDeleted)
                {
                    // Deletion runs after the update, so a deleted test has already received the
                    // new standard.
                    await _qualityCheckReportService.DeleteQualityCheckAsync(
                        acceptanceQualityCheckInfo.Guid);
                }

                logger.Info("Acceptance test migrated successfully!");

                return true;
            }
            catch (Exception ex)
            {
                // Failures in fetching, report migration, the update or the delete all end up
                // here.
                logger.Error(ex, "Failed to migrate acceptance test");
                
                return false;
            }
        }
    }
}
