/*
 * Builds acquisition media types from one ImageMetaData record: an image header with frame number,
 * body part and both markers, an optional automatic-correction info, and an orientation marker.
 */
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.Api.AppServices.Latest.Types.Media;

namespace Evvovik.Acquisition.SidexisDriver.Common
{
    public static partial class ImageMetaDataExtensions
    {
        public static ImageHeader CreateImageHeader(this ImageMetaData imageMetaData)
        {
            var result = new ImageHeader();

            // The one frame number fills both the position and the intensity frame index.
            result.PositionFrameNo              = imageMetaData.FrameNumber;
            result.IntensityFrameNo             = imageMetaData.FrameNumber;
            // The explicit enum cast maps by underlying numeric value, so the two body-part enums
            // must keep matching numbers.
            result.BodyPart                     = (BodyPart) imageMetaData.BodyPart;
            result.OrientationMarker            = imageMetaData.CreateOrientationMarker();
            result.LRMarker                     = imageMetaData.CreateLRMarker();

            return result;
        }

        public static AutoCorrAcquisitionInfo CreateAutoCorrAcquisitionInfo(this ImageMetaData imageMetaData)
        {
            var intensityFactor = imageMetaData.AutoCorrIntensityFactor;

            // With no intensity factor no info object is created and callers get null.
            if(intensityFactor.HasValue)
            {
                var result = new AutoCorrAcquisitionInfo();

                intensityFactor = imageMetaData.AutoCorrIntensityFactor;

                // The factor is narrowed to float by the cast.
                result.IntensityFactor = (float) intensityFactor.Value;
                return result;
            }
            return null;
        }
        public static OrientationMarker CreateOrientationMarker(this ImageMetaData imageMetaData)
        {
            return new OrientationMarker(imageMetaData.OrientationMarker);
        }
    }
}
