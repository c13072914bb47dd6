/*
 * Names the scan modes a device lists in its supported modes.
 */
namespace Evvovik.Api.AppServices.CommonTypes
{
    public enum ScanMode
    {
        Standard,

        Oem,
    }
}
