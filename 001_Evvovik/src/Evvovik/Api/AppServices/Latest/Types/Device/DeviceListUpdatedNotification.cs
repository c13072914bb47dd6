/*
 * A class with no members, so an instance carries only its type.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Device
{
    public class DeviceListUpdatedNotification
    {
        public DeviceListUpdatedNotification()
        {
        }
    }
}
