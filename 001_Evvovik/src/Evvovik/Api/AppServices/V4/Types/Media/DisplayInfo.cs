namespace Evvovik.Api.AppServices.V4.Types.Media
{
    /// <summary>
    /// Substructure defining display constraints for measurements of a media files
    /// </summary>
    public class DisplayInfo
    {
        /// <summary>
        /// DisplayInfo: Hint to client about processing needed before displaying
        /// </summary>
        public ImageProcessingHints ImageProcessingHints { get; set; }

        /// <summary>
        /// DisplayInfo: Exposure quality data
        /// </summary>
        public ExposureQuality ExposureQuality { get; set; }

        /// <summary>
        /// DisplayInfo: General Image rotation
        /// </summary>
        public double? Rotation { get; set; }
    }
}
