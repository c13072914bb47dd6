/*
 * Holds the data for updating a viewset instance: a flag about adapting anatomic regions of
 * swapped images and an array of viewbox updates, both stored exactly as given with no checks.
 */
namespace Evvovik.Api.AppServices.V3.Types.Media
{
    public class ViewsetInstanceUpdateInfo
    {
        private bool adaptAnatomicRegionsOfSwappedImages;
        private ViewboxInstanceUpdateInfo[] viewboxes;

        public bool AdaptAnatomicRegionsOfSwappedImages
        {
            get
            {
                return adaptAnatomicRegionsOfSwappedImages;
            }
            set
            {
                adaptAnatomicRegionsOfSwappedImages = value;
            }
        }

        /// <summary>
        /// A null or empty array is stored unchanged.
        /// </summary>
        public ViewboxInstanceUpdateInfo[] Viewboxes
        {
            get
            {
                return viewboxes;
            }
            set
            {
                viewboxes = value;
            }
        }

        public ViewsetInstanceUpdateInfo()
          : base()
        {
        }
    }
}
