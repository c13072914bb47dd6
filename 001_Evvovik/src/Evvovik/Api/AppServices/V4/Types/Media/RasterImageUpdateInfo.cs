/*
 * Holds two settable update values for a raster image: a nullable rotation and an anatomic-regions
 * update object, either of which may stay null.
 */
namespace Evvovik.Api.AppServices.V4.Types.Media
{
    public class RasterImageUpdateInfo
    {
        private double? fhs;
        private AnatomicRegionsUpdateInfo fht;

        public double? Rotation
        {
            get { return fhs; }
            set { fhs = value; }
        }

        public AnatomicRegionsUpdateInfo AnatomicRegions
        {
            get { return fht; }
            set { fht = value; }
        }
    }
}
