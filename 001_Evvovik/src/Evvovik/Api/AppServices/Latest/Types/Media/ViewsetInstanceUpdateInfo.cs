using System.ComponentModel;
using Newtonsoft.Json;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{

    /// <summary>
    /// Provides information about the update a viewset (currently not consistently adapting the anatomic regions when the <see cref="ViewboxInstanceUpdateInfo.ViewboxId"/>s are being exchanged; will be fixed in a next release).
    /// </summary>
    public class ViewsetInstanceUpdateInfo
    {
        /// <summary>
        /// Initializes a new <see cref="ViewsetInstanceUpdateInfo"/> instance.
        /// </summary>
        public ViewsetInstanceUpdateInfo()
        {
        }

        /// <summary>
        /// Gets or sets an indicator whether the anatomic regions of the viewbox of the <see cref="ViewboxInstanceUpdateInfo.DescriptorInfo"/> should be adapted (only used for dental viewsets). Not supported in current relcase, will be fixed.
        /// </summary>
        [JsonProperty(PropertyName = nameof(AdaptAnatomicRegionsOfSwappedImages), Required = Required.Always)]
        [DisplayName(nameof(AdaptAnatomicRegionsOfSwappedImages))]
        public bool AdaptAnatomicRegionsOfSwappedImages { get; set; }

        /// <summary>
        /// Viewboxes to be updated.
        /// </summary>
        /// <remarks>The id of the viewbox will not be used. The descriptor of id is and the operation, where everything has been taken from to build this object, is leading.</remarks>
        [JsonProperty(PropertyName = nameof(Viewboxes), Required = Required.Always)]
        [DisplayName(nameof(Viewboxes))]
        public ViewboxInstanceUpdateInfo[] Viewboxes { get; set; }
    }
}
