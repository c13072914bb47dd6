using System;

namespace Evvovik.Api.AppServices.V5.Types.Descriptor
{
    /// <summary>
    /// Descriptor update request
    /// </summary>
    public class DescriptorUpdateRequest
    {
        private string logicalName;
        private DescriptorLocalizationConfiguration[] descriptorLocalizations;
        private byte[] icon;

        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptorUpdateRequest"/> class.
        /// </summary>
        /// <param name="logicalName">A logical name for the descriptor. It is unique for the take type.</param>
        /// <param name="descriptorLocalizations">Information about localized strings of the descriptor.
        /// Should there be no entry with invariant culture an entry with invariant culture will be added automatically.
        /// This is necessary as the texture might be queried without specifying a culture. The texture glyph will be
        /// taken from the entry with the invariant culture. In that case the string in english is most often used so it
        /// is highly recommended that English localization is present.</param>
        /// <param name="icon">Icon in PNG format.</param>
        public DescriptorUpdateRequest(string logicalName, DescriptorLocalizationConfiguration[] descriptorLocalizations, byte[] icon = null)
        {
            // The null checks run in order, so when both arguments are null the exception names
            // logicalName.
            LogicalName = logicalName ?? throw new ArgumentNullException(nameof(logicalName));
            // Only null is rejected; an empty array or one holding null entries passes through
            // unchanged.
            DescriptorLocalizations =
                descriptorLocalizations ?? throw new ArgumentNullException(nameof(descriptorLocalizations));
            // Icon is optional and may stay null; no PNG check is made on the bytes.
            Icon = icon;
        }

        /// <summary>
        /// A logical name for the descriptor. The logicalName is being used to find the descriptor to be modified.
        /// As it is unique for collection- and take type.
        /// </summary>
        public string LogicalName
        {
            // Unlike the registration request, this type guarantees a non-null LogicalName through
            // its only constructor, though an empty string still passes.
            get => this.logicalName;
            private set => this.logicalName = value;
        }


        /// <summary>
        /// Information about localized strings of the descriptor.
        /// Should there be no entry with invariant culture an entry with invariant culture will be added autmatically. 
        /// This is necessary as the texture might be queried without specifying a culture.
        /// The texture glyph will be taken from the entry with the invariant culture.
        /// In that case the string in english is most often used so it is highly recommended that English	localization is present.
        /// </summary>
        public DescriptorLocalizationConfiguration[] DescriptorLocalizations
        {
            // The array is stored by reference, so changes made by the caller afterwards show
            // through this property.
            get => this.descriptorLocalizations;
            private set => this.descriptorLocalizations = value;
        }

        /// <summary>
        /// Icon in PNG format.
        /// </summary>
        public byte[] Icon
        {
            get => this.icon;
            private set => this.icon = value;
        }
    }
}
