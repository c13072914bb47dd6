using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Evvovik.Api.AppServices.V5.Types.Descriptor
{
    /// <summary>
    /// Stores localization information for a descriptor
    /// </summary>
    public sealed class DescriptorLocalizationConfiguration
    {
        /// <summary>
        /// All setters are private and there is no public constructor, so code outside this class
        /// cannot set these values; they stay null unless something that can reach private setters
        /// fills them.
        /// </summary>
        private System.Globalization.CultureInfo cultureInfo;
        private string shortName;
        private string verboseName;
        
        /// <summary>
        /// Language the descriptor will be localized to. 
        /// If localization is not available, localization will fallback to invariant culture.
        /// invariant culture is the culture being used when collection type will be  serialized.
        /// In case localization in not appropriate, localization names will be used.
        /// </summary>
        public CultureInfo Culture
        {
            // A null Culture is not rejected here, so consumers that look for the invariant entry
            // must tolerate null.
            get => this.cultureInfo;
            private set => this.cultureInfo = value;
        }
        /// <summary>
        /// Short name of the texture type, which is shown on the stage besides its icon in case if the icon is being localized
        /// (in case culture being used is not invariant culture).
        /// </summary>
        public string ShortName
        {
            get => this.shortName;
            private set => this.shortName = value;
        }
        /// <summary>
        /// Verbose name of the texture type. Is being used when icon is not being localized.
        /// </summary>
        public string VerboseName
        {
            get => this.verboseName;
            private set => this.verboseName = value;
        }
    }
}
