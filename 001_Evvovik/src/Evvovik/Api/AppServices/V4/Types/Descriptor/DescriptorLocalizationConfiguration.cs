using System.Globalization;
using System.Runtime.Serialization;

namespace Evvovik.Api.AppServices.V4.Types.Descriptor
{
    /// <summary>
    /// Contains the language dependant localization for a Descriptor
    /// </summary>
    [DataContract]
    public sealed class DescriptorLocalizationConfiguration
    {
        /// <summary>
        /// Culture of the language of the descirption
        /// </summary>
        [DataMember]
        public CultureInfo Culture { get; private set; }

        /// <summary>
        /// Short name of the descriptor localized in the language of the corresponding culture, recommended (but not enforced) length is 8 characters
        /// </summary>
        [DataMember]
        public string ShortName { get; private set; }

        /// <summary>
        /// Verbose name of the descriptor localized in the language of the corresponding culture
        /// </summary>
        [DataMember]
        public string VerboseName { get; private set; }
    }
}
