/*
 * Defines a notification type with no fields, so an instance carries no data.
 */
namespace Evvovik.Api.AppServices.V3.Types.Device
{
    public class DeviceListUpdatedNotification
    {
        public DeviceListUpdatedNotification()
        {
        }
    }
}
