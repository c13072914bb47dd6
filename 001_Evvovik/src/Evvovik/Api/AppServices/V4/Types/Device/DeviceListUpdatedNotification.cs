namespace Evvovik.Api.AppServices.V4.Types.Device
{
    /// <summary>
    /// Datatype for UDP broadcast messages that indicate changes in the device list, which the Evvovik Core API allows other apps to request and/or modify.
    /// </summary>
    public class DeviceListUpdatedNotification
    { }
}
