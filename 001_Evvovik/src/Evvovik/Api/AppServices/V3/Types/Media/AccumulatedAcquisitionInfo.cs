/*
 * Groups one acquired image's metadata into separately settable parts. Every property can be left
 * null, so a consumer must check each part before reading it.
 */
namespace Evvovik.Api.AppServices.V3.Types.Media
{
    /// <summary>
    /// Standard metadata that every acquired image should have
    /// </summary>
    public class AccumulatedAcquisitionInfo
    {
        public GeneralAcquisitionInfo GeneralAcquisitionInfo { get; set; }

        public AutoCorrAcquisitionInfo AutoCorrAcquisitionInfo { get; set; }

        public OrientationMarker OrientationMarker { get; set; }

        public SpatialInformation SpatialInformation { get; set; }

        public SimpleMaterialInformation SimpleMaterialInformation { get; set; }

        /// <summary>
        /// Rotation is nullable, so an unset value stays distinct from a rotation of zero.
        /// </summary>
        public double? Rotation { get; set; }

        public ImageProcessingHints ImageProcessingHints { get; set; }

        public ExposureQuality ExposureQuality { get; set; }
    }
}
