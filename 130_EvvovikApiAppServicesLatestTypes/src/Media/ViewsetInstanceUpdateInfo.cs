/*
 * Carries viewbox changes for a viewset, plus one flag about regions of swapped images.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class ViewsetInstanceUpdateInfo
    {
        public bool AdaptAnatomicRegionsOfSwappedImages { get; set; }
        public ViewboxInstanceUpdateInfo[] Viewboxes { get; set; }
    }
}
