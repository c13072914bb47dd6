/*
 * Carries the URL to which media content is uploaded.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class MediaUploadInfo
    {
        public string UploadUrl { get; set; }
    }
}
