/*
 * Holds one upload URL as an unparsed string, null until a caller sets it.
 */
namespace Evvovik.Api.AppServices.V3.Types.Media
{
    public class VolumeUploadInfo
    {
        private string uploadUrl;

        public string UploadUrl
        {
            get => uploadUrl;
            set => uploadUrl = value;
        }

        public VolumeUploadInfo()
        {
        }
    }
}
