namespace Evvovik.Api.AppServices.V5.Types.Device
{
    /// <summary>
    /// SystemMessage which is raised when the set of devices changes
    /// Clients should request for an updated devicelist
    /// <see cref="DeviceRegistrationInfo"/>.
    /// </summary>
    public class DeviceListUpdatedNotification
    {
    }
}
