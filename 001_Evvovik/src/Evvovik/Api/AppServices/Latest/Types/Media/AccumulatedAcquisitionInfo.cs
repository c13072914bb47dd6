/*
 * Bundles several acquisition-related objects into one value as independent read-write
 * auto-properties, with no validation or logic linking one property to another.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class AccumulatedAcquisitionInfo
    {
        public GeneralAcquisitionInfo GeneralAcquisitionInfo
        {
            get;
            set;
        }

        public AutoCorrAcquisitionInfo AutoCorrAcquisitionInfo
        {
            get;
            set;
        }

        public OrientationMarker OrientationMarker
        {
            get;
            set;
        }

        public SpatialInformation SpatialInformation
        {
            get;
            set;
        }

        public SimpleMaterialInformation SimpleMaterialInformation
        {
            get;
            set;
        }

        /// <summary>
        /// This array is null until assigned, so readers need to handle both null and an empty
        /// array.
        /// </summary>
        public MaterialInformation[] MaterialInformation
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so null means no rotation was supplied, which is distinct from an explicit 0.
        /// </summary>
        public double? Rotation
        {
            get;
            set;
        }

        /// <summary>
        /// ImageProcessingHints, ExposureQuality and Rotation appear with the same names and types
        /// on DisplayInfo.
        /// </summary>
        public ImageProcessingHints ImageProcessingHints
        {
            get;
            set;
        }

        public ExposureQuality ExposureQuality
        {
            get;
            set;
        }
    }
}
