namespace Evvovik.Api.AppServices.V5.Types.Media
    {
    /// <summary>
    ///     Contains all acquisition relevant properties that are used to compose the desired processing result.
    /// </summary>
    public class AccumulatedAcquisitionInfo
        {
        /// <summary>
        ///     Gets or sets some general non-media-specific indications.
        /// </summary>
        public GeneralAcquisitionInfo GeneralAcquisitionInfo { get; set; }

        /// <summary>
        ///     Gets or sets the auto correlation.
        /// </summary>
        public AutoCorrAcquisitionInfo AutoCorrAcquisitionInfo { get; set; }

        /// <summary>
        ///     Gets or sets the orientation marker of the physical sensor as mounted in the device.
        /// </summary>
        public OrientationMarker OrientationMarker { get; set; }

        /// <summary>
        ///     Gets or sets some spatial indications.
        /// </summary>
        public SpatialInformation SpatialInformation { get; set; }

        /// <summary>
        ///     Gets or sets the determined simple material-classification of the body part.
        /// </summary>
        public SimpleMaterialInformation SimpleMaterialInformation { get; set; }

        /// <summary>
        ///     Gets or sets the material-classification.
        /// </summary>
        public MaterialInformation[] MaterialInformation { get; set; }

        /// <summary>
        ///     Gets or sets the exposure corrected rotation. If null, no exposure-based rotation should be applied.
        /// </summary>
        public double? Rotation { get; set; }

        /// <summary>
        ///     Gets or sets the image processing hints.
        /// </summary>
        public ImageProcessingHints ImageProcessingHints { get; set; }

        /// <summary>
        ///     Gets or sets the quality of the exposure result.
        /// </summary>
        public ExposureQuality ExposureQuality { get; set; }
        }
    }
