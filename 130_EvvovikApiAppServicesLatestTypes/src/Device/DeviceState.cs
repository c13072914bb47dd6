/*
 * Device states; the zero value, and so the default, is available.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Device
{
    public enum DeviceState
    {
        available,
        error,
        inProgress,
        rescue,
        unavailable
    }
}
