/*
 * Describes one viewbox by its width, height, left and top, plus an optional associated image,
 * anatomic region names, a desired descriptor, sensor orientation and order position.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class ViewboxInstanceInfo
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left { get; set; }
        public double Top { get; set; }
        public Guid? AssociatedImage { get; set; }
        public string[] AnatomicRegions { get; set; }
        public DescriptorInfo DesiredMediaDescriptor { get; set; }
        public IntraoralSensorOrientation SensorOrientation { get; set; }
        public int OrderPosition { get; set; }

        public ViewboxInstanceInfo()
        {
            // AnatomicRegions starts as an empty array rather than null, so a new instance can be
            // enumerated at once.
            AnatomicRegions = Array.Empty<string>();
        }
    }
}
