using System;
using System.ComponentModel;
using System.Diagnostics;
using Newtonsoft.Json;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{

    /// <summary>
    /// Contains everything required in order to set up a viewset of it after it has been acquired.
    /// </summary>
    [DebuggerDisplay("Viewset of patient {PatientId}, order {OrderId}, views: {Viewboxes.Length}")]
    public class ViewsetInstanceCreationInfo
    {
        /// <summary>
        /// Initializes a new <see cref="ViewsetInstanceCreationInfo"/> instance.
        /// </summary>
        public ViewsetInstanceCreationInfo()
        {
        }

        /// <summary>
        /// Patient of the medium.
        /// </summary>
        [JsonProperty(PropertyName = nameof(PatientId), Required = Required.Always)]
        [DisplayName(nameof(PatientId))]
        public Guid PatientId { get; set; }

        /// <summary>
        /// Order id the media was connected to when it was created.
        /// </summary>
        [JsonProperty(PropertyName = nameof(OrderId), Required = Required.Always)]
        [DisplayName(nameof(OrderId))]
        public Guid OrderId { get; set; }

        /// <summary>
        /// Logical name of the descriptor of the viewset, which will be used as image type.
        /// </summary>
        [JsonProperty(PropertyName = nameof(DescriptorLogicalName), Required = Required.Always)]
        [DisplayName(nameof(DescriptorLogicalName))]
        public string DescriptorLogicalName { get; set; }

        /// <summary>
        /// Percentual width offset (based on viewset) for layouting all viewboxes.
        /// </summary>
        [JsonProperty(PropertyName = nameof(Width), Required = Required.Always)]
        [DisplayName(nameof(Width))]
        public double Width { get; set; }

        /// <summary>
        /// Percentual height offset (based on viewset) for layouting all viewboxes.
        /// </summary>
        [JsonProperty(PropertyName = nameof(Height), Required = Required.Always)]
        [DisplayName(nameof(Height))]
        public double Height { get; set; }

        /// <summary>
        /// All onscreen views of the viewset with all information required.
        /// </summary>
        [JsonProperty(PropertyName = nameof(Viewboxes), Required = Required.Always)]
        [DisplayName(nameof(Viewboxes))]
        public ViewboxInstanceInfo[] Viewboxes { get; set; }
    }
}
