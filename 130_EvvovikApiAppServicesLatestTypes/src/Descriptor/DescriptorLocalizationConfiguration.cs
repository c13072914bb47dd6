using System.Globalization;

namespace Evvovik.Api.AppServices.Latest.Types.Descriptor
{
    /// <summary>
    /// Immutable after construction since the setters are private; a null culture is not rejected.
    /// </summary>
    public sealed class DescriptorLocalizationConfiguration
    {
        /// <summary>
        /// This class provides all fields in order to implement a localizations for a given instance of a <see cref="DescriptorRegistrationRequest"/>. 
        /// </summary>
        /// <param name="culture">The culture identifier. That culture the current descriptor is localized for. See also <see cref="CultureInfo.GetCultureInfo(string)"/></param>
        /// <param name="shortName">The shortname (abbreviation) the this descriptor is known by in culture <see cref="Culture"/></param>
        /// <param name="verboseName">The fulll localized name the this descriptor is known by in culture <see cref="Culture"/></param>
        public DescriptorLocalizationConfiguration(CultureInfo culture, string shortName, string verboseName)
        {
            Culture = culture;
            ShortName = shortName;
            VerboseName = verboseName;
        }

        /// <summary>
        /// The culture identifier. That culture the current descriptor is localized for. See also <see cref="CultureInfo.GetCultureInfo(string)"/>
        /// </summary>
        public CultureInfo Culture { get; private set; }

        /// <summary>
        /// The shortname (abbreviation) the this descriptor is known by in culture <see cref="Culture"/>
        /// </summary>
        public string ShortName { get; private set; }

        /// <summary>
        /// The fulll localized name the this descriptor is known by in culture <see cref="Culture"/>
        /// </summary>
        public string VerboseName { get; private set; }
    }
}
