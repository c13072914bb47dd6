/*
 * Contract for migrating a single DeviceInfo, writing to the given logger and completing with a
 * boolean outcome.
 */
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Device
{
    public interface IDeviceMigration
    {
        Task<bool> Start(DeviceInfo device, IMigrationLogger logger);
    }
}
