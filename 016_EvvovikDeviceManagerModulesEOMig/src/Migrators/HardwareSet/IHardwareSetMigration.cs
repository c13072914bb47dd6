/*
 * Contract for migrating one HardwareSetInfo, writing to the given logger and completing with a
 * boolean outcome.
 */
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.HardwareSet
{
    public interface IHardwareSetMigration
    {
        Task<bool> Start(HardwareSetInfo deviceHardwareSet, IMigrationLogger log);
    }
}
