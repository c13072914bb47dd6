/*
 * Pixel layouts numbered from zero in declaration order, Gray8 first.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public enum PixelFormat
    {
        Gray8,
        Gray16,
        Bgr24,
        Bgra32,
        Bgr32
    }
}
