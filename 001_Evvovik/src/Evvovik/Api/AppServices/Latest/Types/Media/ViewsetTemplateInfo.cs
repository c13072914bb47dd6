using System.ComponentModel;
using Newtonsoft.Json;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{

    /// <summary>
    /// Contains information about a viewset template with all viewbox instance infos. It is a viewset without a medium, available before acquiring.
    /// </summary>
    public class ViewsetTemplateInfo
    {
        /// <summary>
        /// Init a new <see cref="ViewsetTemplateInfo"/> instance.
        /// </summary>
        public ViewsetTemplateInfo()
        {
        }

        /// <summary>
        /// Descriptor information, which is being interpreted by the frontend as image type.
        /// </summary>
        [DisplayName(nameof(DescriptorInfo))]
        [JsonProperty(PropertyName = nameof(DescriptorInfo), Required = Required.Always)]
        public DescriptorInfo DescriptorInfo { get; set; }

        /// <summary>
        /// Total percentual width of the viewset. As the viewset image is completely consumed, in default mode, this is set to 100% -> 1.
        /// </summary>
        [DisplayName(nameof(Width))]
        [JsonProperty(PropertyName = nameof(Width), Required = Required.Always)]
        public double Width { get; set; }

        /// <summary>
        /// Total percentual height of the viewset. As the viewset image is completely consumed, in default mode, this is set to 100% -> 1.
        /// </summary>
        [DisplayName(nameof(Height))]
        [JsonProperty(PropertyName = nameof(Height), Required = Required.Always)]
        public double Height { get; set; }

        /// <summary>
        /// Viewbox template infos which define each viewbox wihtin the viewset.
        /// </summary>
        [JsonProperty(PropertyName = nameof(Viewboxes), Required = Required.Always)]
        [DisplayName(nameof(Viewboxes))]
        public ViewboxTemplateInfo[] Viewboxes { get; set; }
    }
}
