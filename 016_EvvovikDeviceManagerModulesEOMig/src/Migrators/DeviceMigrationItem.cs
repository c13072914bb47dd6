/*
 * Wraps a device as a migration item keyed by its Guid, with a logger scoped to its device uid.
 */
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Extensions;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators
{
    /// <summary>
    /// Migration item for device object.
    /// </summary>
    internal class DeviceMigrationItem : MigrationItem<DeviceInfo>
    {
        public DeviceMigrationItem(DeviceInfo device, IMigrationLogger logger) : base(device.Guid, logger.WithDeviceId(device.DeviceUid))
        {
            MigrationObject = device;
            // Devices already migrated start as Migrated and are filtered out before the pipeline
            // runs.
            State = device.IsMigrated() ? ItemMigrationState.Migrated : ItemMigrationState.NotMigrated;
        }
    }
}
