/*
 * Collects the devices for the migration by asking the quality check device service for two device
 * types at once and merging both answers into one list. The 3D query's results come first in the
 * list, then the 2D ones.
 */
using System;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.DataFetcher
{
    internal class DeviceDataFetcher : IDeviceDataFetcher
    {
        private readonly IQualityCheckDeviceService _qualityCheckDeviceService;

        public DeviceDataFetcher(IQualityCheckDeviceService qualityCheckDeviceService)
        {
            _qualityCheckDeviceService = qualityCheckDeviceService;
        }

        public async Task<System.Collections.Generic.List<DeviceInfo>> GetDevices()
        {
            // Both queries are started here before anything is awaited, so they run concurrently;
            // the three boolean flags are passed the same way to each.
            Task<System.Collections.Generic.IEnumerable<DeviceInfo>> eo2DevicesTask = _qualityCheckDeviceService.GetDevicesAsync(DEVICE_TYPE.EO_2D_TYPE.ToString(), false, true, true);
            Task<System.Collections.Generic.IEnumerable<DeviceInfo>> eo4DevicesTask = _qualityCheckDeviceService.GetDevicesAsync(DEVICE_TYPE.EO_3D_TYPE.ToString(), false, true, true);
            // If either query faults, awaiting WhenAll throws and no partial list is returned;
            // after it completes, the two awaits below return at once.
            await Task.WhenAll(eo4DevicesTask, eo2DevicesTask).ConfigureAwait(false);

            System.Collections.Generic.List<DeviceInfo> devices = new System.Collections.Generic.List<DeviceInfo>();
            devices.AddRange(await eo4DevicesTask);
            devices.AddRange(await eo2DevicesTask);
            return devices;
        }
    }
}
