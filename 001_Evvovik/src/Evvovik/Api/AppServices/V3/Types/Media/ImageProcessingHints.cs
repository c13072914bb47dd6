using System;

namespace Evvovik.Api.AppServices.V3.Types.Media
{
    /// <summary>
    /// Contains hints for the client UI how to display the image
    /// </summary>
    public class ImageProcessingHints
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ImageProcessingHints() => FilterInfos = Array.Empty<FilterInfo>();
        /// <summary>
        /// If set, VisionX should apply this brightness setting when displaying the picture (in the range [-1..1])
        /// </summary>
        public double? Brightness { get; set; }
        /// <summary>
        /// If set, VisionX should apply this contrast setting when displaying the picture (in the range [-1..1])
        /// </summary>
        public double? Contrast { get; set; }
        /// <summary>
        /// If set, VisionX should apply these parameterized filters to the display
        /// </summary>
        public FilterInfo[] FilterInfos { get; set; }
    }
}
