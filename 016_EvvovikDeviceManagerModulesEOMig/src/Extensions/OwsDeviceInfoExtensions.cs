/*
 * Treats a device as migrated only when both its Name and Location are non-null and non-empty;
 * either missing means not migrated.
 */
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Extensions
{
    static class OwsDeviceInfoExtensions
    {
        public static bool IsMigrated(this DeviceInfo device)
        {
            return !string.IsNullOrEmpty(device.Name) && !string.IsNullOrEmpty(device.Location);
        }
    }
}
