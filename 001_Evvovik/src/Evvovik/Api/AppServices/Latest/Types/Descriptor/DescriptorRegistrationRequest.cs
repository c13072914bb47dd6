namespace Evvovik.Api.AppServices.Latest.Types.Descriptor
{
    /// <summary>
    /// Represents a request to register a new Descriptor
    /// </summary>
    public class DescriptorRegistrationRequest
    {
        /// <summary>
        /// Gets the logical name of the Descriptor
        /// </summary>
        public string LogicalName { get; private set; }

        /// <summary>
        /// Gets the registration type of the Descriptor
        /// </summary>
        public RegistrationMediaClassification RegistrationMediaClassification { get; private set; }

        /// <summary>
        /// Gets the Take type to register as.
        /// </summary>
        public string ClassicTakeType { get; private set; }

        /// <summary>
        /// Gets the anatomical regions to register for.
        /// </summary>
        public string AnatomicRegions { get; private set; }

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
