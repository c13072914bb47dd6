/*
 * Carries an upload URL as a plain string with a public setter.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class VolumeUploadInfo
    {
        public string UploadUrl { get; set; }
    }
}
