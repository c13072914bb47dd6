/*
 * Contract for asynchronously fetching a list of DeviceInfo; DeviceDataFetcher implements it by
 * querying two device types.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.DataFetcher
{
    public interface IDeviceDataFetcher
    {
        Task<List<DeviceInfo>> GetDevices();
    }
}
