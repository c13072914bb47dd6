using System;

namespace Evvovik.Api.AppServices.Latest.Types.Descriptor
{
    /// <summary>
    /// A <see cref="DescriptorUpdateRequest"/> can be used to update the localized information and icon of an existing descriptor.
    /// </summary>
    public class DescriptorUpdateRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptorUpdateRequest"/> class.
        /// </summary>
        /// <param name="logicalName">The logical name.</param>
        /// <param name="descriptorLocalizations">The descriptor localizations.</param>
        /// <param name="icon">The icon.</param>
        public DescriptorUpdateRequest(string logicalName, DescriptorLocalizationConfiguration[] descriptorLocalizations, byte[] icon = null)
        {
            // The logical name selects the existing descriptor to update. Null is rejected at
            // construction, but an empty string passes.
            LogicalName = logicalName ?? throw new ArgumentNullException(nameof(logicalName));
            // The localizations array must not be null, though it may be empty. Its elements are
            // not checked and may themselves be null.
            DescriptorLocalizations = descriptorLocalizations ?? throw new ArgumentNullException(nameof(descriptorLocalizations));
            // The icon is optional and is stored as given, so it stays null when the caller omits
            // it.
            Icon = icon;
        }

        /// <summary>
        /// Gets the logical name of the Descriptor
        /// </summary>
        public string LogicalName { get; private set; }

        /// <summary>
        /// A list of language specific descriptions
        /// </summary>
        public DescriptorLocalizationConfiguration[] DescriptorLocalizations { get; private set; }

        /// <summary>
        /// An optional button icon for the descriptor.
        /// </summary>
        public byte[] Icon { get; private set; }
    }
}
