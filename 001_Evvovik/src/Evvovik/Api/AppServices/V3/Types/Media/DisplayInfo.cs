namespace Evvovik.Api.AppServices.V3.Types.Media
{
    /// <summary>
    /// Contains information needed for display and edit of images
    /// </summary>
    public class DisplayInfo
    {
        /// <summary>
        /// These three properties repeat the matching ones in AccumulatedAcquisitionInfo.
        /// </summary>
        public ImageProcessingHints ImageProcessingHints { get; set; }

        public ExposureQuality ExposureQuality { get; set; }

        public double? Rotation { get; set; }
    }
}
