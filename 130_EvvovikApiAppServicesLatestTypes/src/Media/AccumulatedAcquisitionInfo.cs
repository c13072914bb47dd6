/*
 * Bundles all acquisition records for one media item: general, AutoCorr, orientation, spatial and
 * material data, plus display hints and exposure quality. Rotation is nullable, so null is a value
 * apart from zero.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class AccumulatedAcquisitionInfo
    {
        public GeneralAcquisitionInfo GeneralAcquisitionInfo { get; set; }
        public AutoCorrAcquisitionInfo AutoCorrAcquisitionInfo { get; set; }
        public OrientationMarker OrientationMarker { get; set; }
        public SpatialInformation SpatialInformation { get; set; }
        public SimpleMaterialInformation SimpleMaterialInformation { get; set; }
        public MaterialInformation[] MaterialInformation { get; set; }
        public double? Rotation { get; set; }
        public ImageProcessingHints ImageProcessingHints { get; set; }
        public ExposureQuality ExposureQuality { get; set; }
    }
}
