/*
 * Update data for a viewset instance: a flag about swapped images plus per-viewbox changes.
 */
namespace Evvovik.Api.AppServices.V4.Types.Media
{
    public class ViewsetInstanceUpdateInfo
    {
        public bool AdaptAnatomicRegionsOfSwappedImages { get; set; }

        public ViewboxInstanceUpdateInfo[] Viewboxes { get; set; }
    }
}
