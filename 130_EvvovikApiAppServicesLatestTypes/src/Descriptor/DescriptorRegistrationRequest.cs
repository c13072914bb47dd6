namespace Evvovik.Api.AppServices.Latest.Types.Descriptor
{
    /// <summary>
    /// This class provides all fields to describe a acquisition source. After registartion with this instance xmyEvvovik is able to take media files provided by the acquisition source.
    /// Please mind that the first registration request for unknown acquisition sources should have set bot <see cref="RegistrationMediaClassification"/> and <see cref="ClassicTakeType"/>.
    /// </summary>
    public class DescriptorRegistrationRequest
    {
        /// <summary>
        /// This class provides all fields to describe a acquisition source. After registartion with this instance xmyEvvovik is able to take media files provided by the acquisition source.
        /// Please mind that the first registration request for unknown acquisition sources should have set bot <see cref="RegistrationMediaClassification"/> and <see cref="ClassicTakeType"/>.
        /// </summary>
        /// <param name="logicalName">A unique identifier of this descriptor including the type of device and the machinename. e.g <code>Image2D.Intraoral.Camera.0815-4711</code></param>
        /// <param name="registrationMediaClassification">Specifies the media types this dsecriptor can handle provides <see cref="DescriptorLogicalNames"/> as static logical names.</param>
        /// <param name="classicTakeType">Specifies the category name of this descriptor in the classic (v1.0) taxonomy. It can be an existing classic name or a new one. e.g. 
        /// <list type="bullet">
        /// <item><term>XA</term> <description>extraoral</description></item>
        /// <item><term>XI</term> <description>intraoral</description></item>
        /// <item><term>XP</term> <description>panorama</description></item>
        /// <item><term>XV</term> <description>volume</description></item>
        /// <item><term>XS</term> <description>sagittal</description></item></list>
        /// </param>
        /// <param name="anatomicRegions">Describes the anatomic regions covered by the corresponding acquisition source e.g upper jaw</param>
        /// <param name="descriptorLocalizations">Provides all localizations in order to render the synonyms in correct culture</param>
        /// <param name="icon">OPTIONAL. Provides data of the suspected acquisition sources to show it in correct design and with it's expected symbol</param>
        public DescriptorRegistrationRequest(string logicalName, RegistrationMediaClassification registrationMediaClassification, string classicTakeType, string anatomicRegions, DescriptorLocalizationConfiguration[] descriptorLocalizations, byte[] icon)
        {
            // Stored as given without checks; uniqueness of the logical name is not enforced by
            // this type.
            LogicalName = logicalName;
            RegistrationMediaClassification = registrationMediaClassification;
            ClassicTakeType = classicTakeType;
            AnatomicRegions = anatomicRegions;
            DescriptorLocalizations = descriptorLocalizations;
            // Null is allowed because the icon is optional.
            Icon = icon;
        }

        /// <summary>
        /// A unique identifier of this descriptor including the type of device and the machinename. e.g <code>Image2D.Intraoral.Camera.0815_4711</code>
        /// </summary>
        public string LogicalName { get; private set; }

        /// <summary>
        /// Specifies the media types this dsecriptor can handle provides <see cref="DescriptorLogicalNames"/> as static logical names.
        /// </summary>
        public RegistrationMediaClassification RegistrationMediaClassification { get; private set; }

        /// <summary>
        /// Specifies the category name of this descriptor in the classic (v1.0) taxonomy. It can be an existing classic name or a new one. e.g. 
        /// <list type="bullet">
        /// <item><term>XA</term> <description>extraoral</description></item>
        /// <item><term>XI</term> <description>intraoral</description></item>
        /// <item><term>XP</term> <description>panorama</description></item>
        /// <item><term>XV</term> <description>volume</description></item>
        /// <item><term>XS</term> <description>sagittal</description></item></list>
        /// </summary>
        public string ClassicTakeType { get; private set; }

        /// <summary>
        /// Describes the anatomic regions covered by the corresponding acquisition source e.g upper jaw
        /// </summary>
        public string AnatomicRegions { get; private set; }

        /// <summary>
        /// Provides all localizations in order to render the synonyms in correct culture
        /// </summary>
        public DescriptorLocalizationConfiguration[] DescriptorLocalizations { get; private set; }

        /// <summary>
        /// OPTIONAL. Provides data of the suspected acquisition sources to show it in correct design and with it's expected symbol
        /// </summary>
        public byte[] Icon { get; private set; }
    }
}
