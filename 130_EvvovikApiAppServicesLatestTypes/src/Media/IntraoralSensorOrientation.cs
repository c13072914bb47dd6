/*
 * Each value times 90 gives the rotation in degrees its name states.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public enum IntraoralSensorOrientation
    {
        Rad0 = 0,
        Rad90 = 1,
        Rad180 = 2,
        Rad270 = 3
    }
}
