using System.Runtime.Serialization;

namespace Evvovik.Api.AppServices.V4.Types.Descriptor
{
    /// <summary>
    /// Data used to update a Descriptor
    /// </summary>
    [DataContract]
    public class DescriptorUpdateRequest
    {
        /// <summary>
        /// The icon defaults to null, which means the update leaves the current icon in place.
        /// </summary>
        public DescriptorUpdateRequest(string logicalName, DescriptorLocalizationConfiguration[] descriptorLocalizations, byte[] icon = null)
        {
            LogicalName = logicalName;
            // Null here means the localizations are kept; a non-null array replaces them all, so
            // it must list every culture wanted.
            DescriptorLocalizations = descriptorLocalizations;
            Icon = icon;
        }
        /// <summary>
        /// LogicalName of the Descriptor to update (a Descriptor is always associated with a Device)
        /// </summary>
        [DataMember]
        public string LogicalName { get; private set; }

        /// <summary>
        /// If not null, the update sets the new description localization (overwrites is)
        /// </summary>
        [DataMember]
        public DescriptorLocalizationConfiguration[] DescriptorLocalizations { get; private set; }

        /// <summary>
        /// If not null, the update sets the new Icon
        /// </summary>
        [DataMember]
        public byte[] Icon { get; private set; }
    }
}
