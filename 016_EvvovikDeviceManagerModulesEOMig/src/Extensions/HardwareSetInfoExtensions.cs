/*
 * Treats a hardware set as migrated when its HardwareSetUId differs from its Name; equal values
 * mean not migrated.
 */
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Extensions
{
    static class HardwareSetInfoExtensions
    {
        public static bool IsMigrated(this HardwareSetInfo hardwareSet)
        {
            return hardwareSet.HardwareSetUId != hardwareSet.Name;
        }
    }
}
