/*
 * Wraps a single settable string, the upload URL, which is null until assigned.
 */
namespace Evvovik.Api.AppServices.V4.Types.Media
{
    public class RasterImageUploadInfo
    {
        private string fhu;

        public string UploadUrl
        {
            get { return fhu; }
            set { fhu = value; }
        }
    }
}
