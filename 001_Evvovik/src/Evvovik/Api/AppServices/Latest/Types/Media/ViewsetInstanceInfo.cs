using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{

    /// <summary>
    /// Provides information about a viewset and its views.
    /// </summary>
    public class ViewsetInstanceInfo
    {
        /// <summary>
        /// Initializes a new <see cref="ViewsetInstanceInfo"/> instance.
        /// </summary>
        public ViewsetInstanceInfo()
        {

        }

        /// <summary>
        /// Descriptor information, which contains the <see cref="Guid"/> of the anatomic region if it is a dental viewset.
        /// </summary>
        [JsonProperty(PropertyName = "descriptorInfo", Required = Required.Always)]
        [DisplayName(nameof(DescriptorInfo))]
        public DescriptorInfo DescriptorInfo { get; set; }

        /// <summary>
        /// Width of the viewset in pixels.
        /// </summary>
        [JsonProperty(PropertyName = "width", Required = Required.Always)]
        [DisplayName(nameof(Width))]
        public double Width { get; set; }

        /// <summary>
        /// Height of the viewset in pixels.
        /// </summary>
        [JsonProperty(PropertyName = "height", Required = Required.Always)]
        [DisplayName(nameof(Height))]
        public double Height { get; set; }

        /// <summary>
        /// Viewboxes of the viewset.
        /// </summary>
        [JsonProperty(PropertyName = "viewboxes", Required = Required.Always)]
        [DisplayName(nameof(Viewboxes))]
        public ViewboxInstanceInfo[] Viewboxes { get; set; }
    }
}
