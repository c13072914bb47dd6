/*
 * Carries optional updates to a raster image's rotation and anatomic regions.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class RasterImageUpdateInfo
    {
        public double? Rotation { get; set; }
        public AnatomicRegionsUpdateInfo AnatomicRegions { get; set; }
    }
}
