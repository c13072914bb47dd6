/*
 * Describes a viewset template: descriptor, width, height and template viewboxes, shaped like
 * ViewsetInstanceInfo.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class ViewsetTemplateInfo
    {
        public DescriptorInfo DescriptorInfo { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public ViewboxTemplateInfo[] Viewboxes { get; set; }
    }
}
