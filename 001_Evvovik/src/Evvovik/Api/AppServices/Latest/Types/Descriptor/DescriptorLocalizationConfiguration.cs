using System.Globalization;

namespace Evvovik.Api.AppServices.Latest.Types.Descriptor
{
    /// <summary>
    /// Contains a single localization for a descriptor 
    /// </summary>
    public sealed class DescriptorLocalizationConfiguration
    {
        /// <summary>
        /// The culture
        /// </summary>
        public CultureInfo Culture { get; private set; }

        /// <summary>
        /// The short name
        /// </summary>
        public string ShortName { get; private set; }

        /// <summary>
        /// The verbose name
        /// </summary>
        public string VerboseName { get; private set; }
    }
}
