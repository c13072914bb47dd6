/*
 * Suggests brightness, contrast and filters for showing an image.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class ImageProcessingHints
    {
        public ImageProcessingHints()
        {
            // Starts as an empty array, so a new instance's filters can be enumerated without a
            // null check.
            FilterInfos = new FilterInfo[] {};
        }

        public double? Brightness { get; set; }
        public double? Contrast { get; set; }
        public FilterInfo[] FilterInfos { get; set; }
    }
}
