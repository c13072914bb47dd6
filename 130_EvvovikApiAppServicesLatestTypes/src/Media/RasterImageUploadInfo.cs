/*
 * Carries the URL to which raster image content is uploaded.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class RasterImageUploadInfo
    {
        public string UploadUrl { get; set; }
    }
}
