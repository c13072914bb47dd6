/*
 * Pixel formats from BIT_8 at zero up to FLOAT_FORMAT at five.
 */
namespace Evvovik.Acquisition.Common.Defines.Media
{
    public enum SIMFormat
    {
        BIT_8,
        BIT_12,
        BIT_16,
        BIT_32,
        HALF_FLOAT,
        FLOAT_FORMAT,
    }
}
