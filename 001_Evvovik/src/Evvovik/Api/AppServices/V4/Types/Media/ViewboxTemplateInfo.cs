/*
 * Describes one viewbox slot within a viewset template, with its placement, its ordering and the
 * kind of media it expects.
 */
namespace Evvovik.Api.AppServices.V4.Types.Media
{
    public class ViewboxTemplateInfo
    {
        public double Width { get; set; }

        public double Height { get; set; }

        public double Left { get; set; }

        public double Top { get; set; }

        public int OrderPosition { get; set; }

        public DescriptorInfo DesiredMediaDescriptor { get; set; }

        public string[] AnatomicRegions { get; set; }

        public IntraoralSensorOrientation SensorOrientation { get; set; }
    }
}
