/*
 * Carries an optional new rotation and a wrapped anatomic region list for one raster image.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class RasterImageUpdateInfo
    {
        public double? Rotation { get; set; }
        public AnatomicRegionsUpdateInfo AnatomicRegions { get; set; }
    }
}
