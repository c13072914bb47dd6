/*
 * Gives image size in pixels and the pixel format; physical pixel sizes are optional and null when
 * not given.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class ImageHeader
    {
        public int PixelWidth { get; set; }
        public int PixelHeight { get; set; }
        public PixelFormat PixelFormat { get; set; }
        public double? PhysicalPixelSizeX { get; set; }
        public double? PhysicalPixelSizeY { get; set; }
    }
}
