using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Order.OrderParams;
using Evvovik.Api.AppServices.Latest.Types.Media;
using Evvovik.Api.AppServices.Latest.Types.Order;
using xlILGCh8eMUOGarfwX5;

namespace Evvovik.Acquisition.SidexisDriver
{
    /// <summary>
    /// The members of ISidexisServerWrapper that SidexisServerWrapper.cs implements through its ServiceFacade
    /// (EvvovikClient.EvvovikApiClient). That client stands behind the hidden string table and is not in the
    /// build, so each of these calls fails with the reason.
    /// </summary>
    public partial class SidexisServerWrapper
    {
        private const string ServiceFacadeUnavailable =
            "The App Services client (EvvovikClient.EvvovikApiClient) is not in this build: it stands behind the hidden string table.";

        public Task<OrderInfo> CreateOrderModel(Patient patient, string logicalName) => throw new NotSupportedException(ServiceFacadeUnavailable);

        public Task UpdateOrderModel(Guid orderId, AcquisitionOrderParams orderParams, DeviceProgram deviceProgram) => throw new NotSupportedException(ServiceFacadeUnavailable);

        public Task SetOrderState(Guid guid, Evvovik.Acquisition.Common.Defines.OrderState orderState) => throw new NotSupportedException(ServiceFacadeUnavailable);

        public Task AddDevice(Device device) => throw new NotSupportedException(ServiceFacadeUnavailable);

        public Task DeleteDevice(string deviceUid) => throw new NotSupportedException(ServiceFacadeUnavailable);

        public Task<RasterImageAcquiredInfo> Acquire(RasterImageAcquisitionInfo rasterImageAcquisitionInfo, byte[] pixelData) => throw new NotSupportedException(ServiceFacadeUnavailable);

        public Task StoreMetadata(object metadataObject, Guid anchorGuid, string metadataNamespace, string metadataKey) => throw new NotSupportedException(ServiceFacadeUnavailable);

        public Task<VolumeAcquiredInfo> Acquire(VolumeAcquisitionInfo volumeAcquisitionInfo, byte[] volume) => throw new NotSupportedException(ServiceFacadeUnavailable);

        public Task<List<string>> GetSidexisStations() => throw new NotSupportedException(ServiceFacadeUnavailable);

        public Task<DriverOptions> GetGlobalConfiguration() => throw new NotSupportedException(ServiceFacadeUnavailable);

        public Task UpdateDeviceFingerprint(string deviceUid) => throw new NotSupportedException(ServiceFacadeUnavailable);
    }
}
