namespace Evvovik.Api.AppServices.V5.Types.Media
    {
    /// <summary>
    ///     Contains information about the automatic image processing as sent to the clients.
    /// </summary>
    public class DisplayInfo
        {
        /// <summary>
        ///     Gets or sets the basic settings to produce an informational and user friendly image.
        /// </summary>
        public ImageProcessingHints ImageProcessingHints { get; set; }

        /// <summary>
        ///     Gets or sets an indication of the exposure quality.
        /// </summary>
        public ExposureQuality ExposureQuality { get; set; }

        /// <summary>
        ///     Gets or sets the rotation.
        /// </summary>
        public double? Rotation { get; set; }
        }
    }
