/*
 * Holds the display part of acquisition data: processing hints, exposure quality and an optional
 * rotation.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class DisplayInfo
    {
        public ImageProcessingHints ImageProcessingHints { get; set; }
        public ExposureQuality ExposureQuality { get; set; }
        public double? Rotation { get; set; }
    }
}
