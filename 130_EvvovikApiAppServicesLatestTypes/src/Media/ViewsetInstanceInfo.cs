/*
 * Describes an existing viewset: its descriptor, width, height and the viewboxes it contains.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class ViewsetInstanceInfo
    {
        public DescriptorInfo DescriptorInfo { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public ViewboxInstanceInfo[] Viewboxes { get; set; }
    }
}
