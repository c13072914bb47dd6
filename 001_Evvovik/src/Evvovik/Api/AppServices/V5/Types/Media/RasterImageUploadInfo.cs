/*
 * Holds a single upload URL string, stored without validation; it stays null until a caller
 * assigns it.
 */
namespace Evvovik.Api.AppServices.V5.Types.Media
{
    public class RasterImageUploadInfo
    {
        private string fvk;

        public string UploadUrl
        {
            get
            {
                return fvk;
            }
            set
            {
                fvk = value;
            }
        }
    }
}
