/*
 * Wraps a single string property, the upload URL for a raster image.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class RasterImageUploadInfo
    {
        public string UploadUrl { get; set; }
    }
}
