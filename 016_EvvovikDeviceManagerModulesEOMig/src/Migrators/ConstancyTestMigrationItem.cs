/*
 * Wraps a constancy quality check as a migration item keyed by its Guid, logging under
 * constancyTestId, with the starting state based on whether a Standard is set.
 */
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Extensions;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators
{
    class ConstancyTestMigrationItem : MigrationItem<ConstancyQualityCheckInfo>
    {
        public ConstancyTestMigrationItem(ConstancyQualityCheckInfo constancyQualityCheckInfo,
            IMigrationLogger logger)
            : base(constancyQualityCheckInfo.Guid, logger.WithConstancyTestId(constancyQualityCheckInfo.Guid))
        {
            MigrationObject = constancyQualityCheckInfo;
            // This reads MigrationObject, so the assignment above must come first.
            State = MigrationObject.IsMigrated()? ItemMigrationState.Migrated : ItemMigrationState.NotMigrated;
        }
    }
}
