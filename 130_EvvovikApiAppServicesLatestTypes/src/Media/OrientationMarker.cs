/*
 * Pairs an LRMark string with its logical 2D alignment position.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class OrientationMarker
    {
        public string LRMark { get; set; }
        public Alignment2D LogicalPosition { get; set; }
    }
}
