namespace Evvovik.Api.AppServices.V5.Types.Descriptor
{
    /// <summary>
    /// The descriptor request object
    /// </summary>
    public class DescriptorRegistrationRequest
    {
        /// <summary>
        /// Every setter is private and no constructor is declared, so outside this class an
        /// instance stays all null unless something that can reach private setters fills it.
        /// </summary>
        private string logicalName;
        private RegistrationMediaClassification descriptorMediaClassification;
        private string classicTakeType;
        private string anatomicRegions;
        /// <summary>
        /// No check that an invariant-culture entry exists or that cultures are unique; that rule
        /// is left to whoever processes the request.
        /// </summary>
        private DescriptorLocalizationConfiguration[] descriptorLocalizations;
        /// <summary>
        /// The icon bytes are kept by reference and not checked to be PNG; an empty array and null
        /// are both accepted.
        /// </summary>
        private byte[] icon;

        /// <summary>
        /// A logical name for the descriptor. Should this descriptor already exist this name is being used as a key. The
        /// LogicalName for a descriptor can be changed later using this call. It is unique for the collection format and
        /// takeformat.
        /// </summary>
        public string LogicalName
        {
            get => this.logicalName;
            private set => this.logicalName = value;
        }
        /// <summary>
        /// Classification for scanned elements indentified by this descriptor.
        /// </summary>
        public RegistrationMediaClassification RegistrationMediaClassification
        {
            get => this.descriptorMediaClassification;
            private set => this.descriptorMediaClassification = value;
        }

        /// <summary>
        /// Classical (vendor dependant) texture type.
        /// </summary>
        public string ClassicTakeType
        {
            get => this.classicTakeType;
            private set => this.classicTakeType = value;
        }

        /// <summary>
        /// Classical (vendor dependant) anatomic regions.
        /// </summary>
        public string AnatomicRegions
        {
            get => this.anatomicRegions;
            private set => this.anatomicRegions = value;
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
            get => this.descriptorLocalizations;
            private set => this.descriptorLocalizations = value;
        }
        /// <summary>
        /// Icon in PNG format. When created the descriptor will get a id assigned. The Icon can also be added later via callback.
        /// </summary>
        public byte[] Icon
        {
            get => this.icon;
            private set => this.icon = value;
        }
    }
}
