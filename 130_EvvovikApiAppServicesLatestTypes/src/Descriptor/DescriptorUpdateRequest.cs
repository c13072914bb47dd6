namespace Evvovik.Api.AppServices.Latest.Types.Descriptor
{
    public class DescriptorUpdateRequest
    {
        /// <summary>
        ///  Provides all data to update a descriptor representing an acquisition source. This method ONLY can be used to add further localizations or update already existing ones. 
        ///  Descriptor fields like et the media classifcation <see cref="DescriptorLogicalNames"/> and machine names are immutable and cannot change after first registration!
        /// </summary>
        /// <param name="logicalName">A unique identifier of this descriptor including the type of device and the machinename. e.g <code>Image2D.Intraoral.Camera.0815_4711</code></param>
        /// <param name="descriptorLocalizations">The localizations for this descriptor. Localizations are unique composition of <see cref="DescriptorLocalizationConfiguration.Culture"/> and <see cref="DescriptorLocalizationConfiguration.ShortName"/>.
        ///  Updating operations on descriptors must contain the entire list of all already registered localizations for this descriptor because all existing localizations will be replaced by this new list.
        ///  It is not possible to remove a localization without updating it.</param>
        /// <param name="icon">The new icon fot this descriptor. When <code>null</code> the existing icon will be unchanged, else it will be replaced by the new one.</param>
        public DescriptorUpdateRequest(string logicalName, DescriptorLocalizationConfiguration[] descriptorLocalizations, byte[] icon = null)
        {
            // The list given here replaces all existing localizations, so omitting one removes it.
            LogicalName = logicalName;
            DescriptorLocalizations = descriptorLocalizations;
            // Null keeps the existing icon.
            Icon = icon;
        }

        /// <summary>
        /// A unique identifier of this descriptor including the type of device and the machinename. e.g <code>Image2D.Intraoral.Camera.0815_4711</code>
        /// </summary>
        public string LogicalName { get; private set; }

        /// <summary>
        /// The localizations for this descriptor. Localizations are unique composition of <see cref="DescriptorLocalizationConfiguration.Culture"/> and <see cref="DescriptorLocalizationConfiguration.ShortName"/>.
        ///  Updating operations on descriptors must contain the entire list of all already registered localizations for this descriptor because all existing localizations will be replaced by this new list.
        ///  It is not possible to remove a localization without updating it.
        /// </summary>
        public DescriptorLocalizationConfiguration[] DescriptorLocalizations { get; private set; }

        /// <summary>
        /// The new icon fot this descriptor. When <code>null</code> the existing icon will be unchanged, else it will be replaced by the new one.
        /// </summary>
        public byte[] Icon { get; private set; }
    }
}
