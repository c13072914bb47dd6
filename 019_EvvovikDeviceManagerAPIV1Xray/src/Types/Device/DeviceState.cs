/*
 * Device states, numbered from zero in the listed order because no explicit values are given.
 */
namespace Evvovik.DeviceManager.API.V1.Xray.Types.Device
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
