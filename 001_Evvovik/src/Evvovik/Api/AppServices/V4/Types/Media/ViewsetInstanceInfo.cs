/*
 * Describes an existing viewset instance: its descriptor, its overall size and the viewboxes it
 * holds.
 */
namespace Evvovik.Api.AppServices.V4.Types.Media
{
    public class ViewsetInstanceInfo
    {
        public DescriptorInfo DescriptorInfo { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public ViewboxInstanceInfo[] Viewboxes { get; set; }
    }
}
