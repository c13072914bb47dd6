/*
 * A class with no members, so only its type carries information.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Device
{
    public class DeviceListUpdatedNotification
    {

    }
}
