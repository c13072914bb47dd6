/*
 * Carries only a nullable AssociatedImage, so null can stand for no linked image rather than some
 * Guid.
 */
namespace Evvovik.Api.AppServices.V5.Types.Media
{
    public class ViewboxInstanceUpdateInfo
    {
        private System.Guid? fwb;

        public System.Guid? AssociatedImage
        {
            get
            {
                return fwb;
            }
            set
            {
                fwb = value;
            }
        }
    }
}
