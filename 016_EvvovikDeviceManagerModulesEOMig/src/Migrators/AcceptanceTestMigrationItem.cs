/*
 * Wraps an acceptance quality check as a migration item keyed by its Guid, logs under
 * acceptanceTestId, and sets the starting state to Migrated only if a Standard is already
 * assigned.
 */
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Extensions;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators
{
    class AcceptanceTestMigrationItem : MigrationItem<AcceptanceQualityCheckInfo>
    {
        public AcceptanceTestMigrationItem(AcceptanceQualityCheckInfo acceptanceQualityCheck,
            IMigrationLogger logger) : base(acceptanceQualityCheck.Guid,
            logger.WithAcceptanceTestId(acceptanceQualityCheck.Guid))

        {
            MigrationObject = acceptanceQualityCheck;
            State = acceptanceQualityCheck.IsMigrated() ? ItemMigrationState.Migrated : ItemMigrationState.NotMigrated;
        }
    }
}
