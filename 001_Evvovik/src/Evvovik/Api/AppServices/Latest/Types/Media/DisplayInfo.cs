/*
 * Holds three settable values, with the same names and types as three properties on
 * AccumulatedAcquisitionInfo.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class DisplayInfo
    {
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

        /// <summary>
        /// Null means no rotation value was given.
        /// </summary>
        public double? Rotation
        {
            get;
            set;
        }
    }
}
