using System;
using System.Runtime.Serialization;

namespace Evvovik.Api.AppServices.V4.Types.Descriptor
{
    [DataContract]
    public class DescriptorRegistrationRequest
    {
        /// <summary>
        /// Each argument is stored as given, with no null, empty or length check, so a caller's
        /// missing localizations or icon pass straight into the request.
        /// </summary>
        public DescriptorRegistrationRequest(string logicalName, RegistrationMediaClassification registrationMediaClassification, string classicTakeType, string anatomicRegions,
             DescriptorLocalizationConfiguration[] descriptorLocalizations, byte[] icon)
        {
            LogicalName = logicalName;
            RegistrationMediaClassification = registrationMediaClassification;
            ClassicTakeType = classicTakeType;
            AnatomicRegions = anatomicRegions;
            // The array reference is kept, not copied, so later changes the caller makes to its
            // elements show in this request.
            DescriptorLocalizations = descriptorLocalizations;
            Icon = icon;
        }
        /// <summary>
        /// The setters are private, so after construction only the constructor or the serializer
        /// can set these values.
        /// </summary>
        [DataMember]
        public string LogicalName { get; private set; }

        /// <summary>
        /// Classfication of Media
        /// </summary>
        [DataMember]
        public RegistrationMediaClassification RegistrationMediaClassification { get; private set; }

        /// <summary>
        /// Classifiction of use case, not in fact the DICOM conformant “Classic Take Type” Code meaning.
        /// </summary>
        [DataMember]
        public string ClassicTakeType { get; private set; }

        /// <summary>
        /// One or more anatomic regions as defined by DICOM Code Instances
        /// </summary>
        [DataMember]
        public string AnatomicRegions { get; private set; }

        /// <summary>
        /// All localizations supported by the supplied descriptor AtLeast one institution is needed
        /// </summary>
        [DataMember]
        public DescriptorLocalizationConfiguration[] DescriptorLocalizations { get; private set; }

        /// <summary>
        /// Icon of the descriptor
        /// </summary>
        [DataMember]
        public byte[] Icon { get; private set; }
    }
}
