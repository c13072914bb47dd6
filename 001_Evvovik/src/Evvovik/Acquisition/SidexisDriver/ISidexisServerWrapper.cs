using System.Collections.Generic;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.Acquisition.Common.Defines.Order.OrderParams;
using Evvovik.Api.AppServices.Latest.Types.Media;
using Evvovik.Api.AppServices.Latest.Types.Order;
using xlILGCh8eMUOGarfwX5;

namespace Evvovik.Acquisition.SidexisDriver
{
  /// <summary>
  /// The ServiceFacade member (the underlying EvvovikClient.EvvovikApiClient) is left out: that client
  /// stands behind the hidden string table and is not in the build.
  /// </summary>
  public interface ISidexisServerWrapper
  {
    Task<OrderInfo> CreateOrderModel( Patient patient, string logicalName );

    Task UpdateOrderModel( System.Guid orderId, AcquisitionOrderParams orderParams, DeviceProgram deviceProgram );

    /// <summary>
    /// This overload takes the acquisition OrderState from Evvovik.Acquisition.Common.Defines, not
    /// the API OrderState used by ISidexisServerClient.
    /// </summary>
    Task SetOrderState( System.Guid guid, Evvovik.Acquisition.Common.Defines.OrderState orderState );

    Task AddDevice ( Device device );


    Task DeleteDevice ( string deviceUid );

    /// <summary>
    /// Two Acquire overloads exist, one for raster images and one for volumes. Both take the raw
    /// data as a byte array alongside its description.
    /// </summary>
    Task<RasterImageAcquiredInfo> Acquire ( RasterImageAcquisitionInfo rasterImageAcquisitionInfo, byte[] pixelData );

    Task StoreMetadata ( object metadataObject, System.Guid anchorGuid, string metadataNamespace, string metadataKey );

    Task<VolumeAcquiredInfo> Acquire( VolumeAcquisitionInfo volumeAcquisitionInfo, byte[] volume );

    Task<List<string>> GetSidexisStations();

    Task<DriverOptions> GetGlobalConfiguration();

    Task SetGlobalConfiguration( DriverOptions configuration );

    Task UpdateDeviceFingerprint( string deviceUid );

    /// <summary>
    /// Registration and unregistration take no arguments, so the identity of the server has to come
    /// from the implementation.
    /// </summary>
    Task RegisterAcquisitionServer();

    Task UnregisterAcquisitionServer();
  }
}
