using System.ComponentModel;
using System.Diagnostics;
using Newtonsoft.Json;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{

    /// <summary>
    /// Provides information about the configuration of a viewbox (what laterality the viewbox is associated with, percentual size, top position and left position on the initialized view).
    /// </summary>
    /// <remarks>Its values are derived from a Topology <see cref="Evvovik.Acquisition.Localization.Types.Package"/>, where all localized strings are available.</remarks>
    [DebuggerDisplay("Width {Width}, Height {Height}, Position ({Top},{Left}), AnatomicRegions ({string.Join(\",\",AnatomicRegions)})")]
    public class ViewboxTemplateInfo
    {
        /// <summary>
        /// Initializes a new <see cref="ViewboxTemplateInfo"/> instance.
        /// </summary>
        public ViewboxTemplateInfo()
        {

        }

        /// <summary>
        /// Ingeritance cycle of intra-oral sensors. Might be smaller (e.g. bird). Is a factor for the <see cref="Width"/> and <see cref="Height"/>.
        /// </summary>
        [JsonProperty(PropertyName = "width", Required = Required.Always)]
        [DisplayName(nameof(Width))]
        public double Width { get; set; }

        /// <summary>
        /// Height of the rectangle in percent (0..1.0) based on the height of its template position. 
        /// Inheritance cycle of intra-oral sensors. Might be smaller (e.g. bird). Is a factor for <see cref="Width"/> and <see cref="Height"/>.
        /// </summary>
        [JsonProperty(PropertyName = "height", Required = Required.Always)]
        [DisplayName(nameof(Height))]
        public double Height { get; set; }

        /// <summary>
        /// Left position (distance left border of the parent view) of the viewbox in percent (in or greater than 0 and smaller or equal to 1.0).
        /// </summary>
        [JsonProperty(PropertyName = "left", Required = Required.Always)]
        [DisplayName(nameof(Left))]
        public double Left { get; set; }

        /// <summary>
        /// Top position (distance upper border of the parent view) of the viewbox in percent (in or greater than 0 and smaller or equal to 1.0).
        /// </summary>
        [JsonProperty(PropertyName = "top", Required = Required.Always)]
        [DisplayName(nameof(Top))]
        public double Top { get; set; }

        /// <summary>
        /// Position of the viewbox within the view, which is used when restoring the initial image order.
        /// </summary>
        [JsonProperty(PropertyName = "orderPosition", Required = Required.Always)]
        [DisplayName(nameof(OrderPosition))]
        public int OrderPosition { get; set; }

        /// <summary>
        /// Desired descriptor information based on the <see cref="ViewboxTemplateInfo"/>s anatomic region(s) and laterality.
        /// Will be changed during changing the navigation mode, by e.g. initializing with
        /// <see cref="Evvovik.Api.AppServices.Latest.ICommon.SetNavigationModeAsync(NavigationMode)"/>.
        /// </summary>
        [JsonProperty(PropertyName = "desiredMediaDescriptor", Required = Required.Always)]
        [DisplayName(nameof(DesiredMediaDescriptor))]
        public DescriptorInfo DesiredMediaDescriptor { get; set; }

        /// <summary>
        /// Anatomic region(s) of this viewbox.
        /// </summary>
        [JsonProperty(PropertyName = "anatomicRegions", Required = Required.Always)]
        [DisplayName(nameof(AnatomicRegions))]
        public string[] AnatomicRegions { get; set; }

        /// <summary>
        /// Sensor orientation of intra-oral image. Media with different orientations different to this will be rotated so that the sensor orientation is similar.
        /// Set to <see cref="IntraoralSensorOrientation.Unknown"/> if this <see cref="ViewboxTemplateInfo"/> may not be rotated.
        /// </summary>
        [JsonProperty(PropertyName = "sensorOrientation", Required = Required.Always)]
        [DisplayName(nameof(SensorOrientation))]
        public IntraoralSensorOrientation SensorOrientation { get; set; }
    }
}
