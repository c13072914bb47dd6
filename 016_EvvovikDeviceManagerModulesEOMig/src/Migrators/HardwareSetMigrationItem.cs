/*
 * Wraps a hardware set as a migration item keyed by its Guid, with the given logger further scoped
 * to that Guid.
 */
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Extensions;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators
{
    /// <summary>
    /// Migration item for hardwareSet object.
    /// </summary>
    internal class HardwareSetMigrationItem : MigrationItem<HardwareSetInfo>
    {
        public HardwareSetMigrationItem(HardwareSetInfo hardwareSet, IMigrationLogger logger) : base(hardwareSet.Guid, logger.WithHardwareSetId(hardwareSet.Guid))
        {
            MigrationObject = hardwareSet;
            // The initial state comes from the data, so sets already migrated are skipped when
            // items are selected for migration.
            State = hardwareSet.IsMigrated() ? ItemMigrationState.Migrated : ItemMigrationState.NotMigrated;
        }
    }
}
