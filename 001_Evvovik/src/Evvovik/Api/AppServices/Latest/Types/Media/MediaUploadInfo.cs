/*
 * Carries one settable string naming where media should be uploaded, with no parsing or
 * validation.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    using System.Runtime.CompilerServices;

    public class MediaUploadInfo
    {
        private string uploadUrl;

        public string UploadUrl
        {
            get
            {
                return this.uploadUrl;
            }
            set
            {
                this.uploadUrl = value;
            }
        }
    }
}
