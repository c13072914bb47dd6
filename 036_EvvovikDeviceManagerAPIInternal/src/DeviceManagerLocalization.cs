using NetNGOptMan;
using Prism.Mvvm;
using Evvovik.DeviceManager.API.Internal.Sidexis;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace Evvovik.DeviceManager.API.Internal
{
    /// <summary>
    /// Languages supported by DevMan.
    /// </summary>
    public static class DeviceManagerLocalization
    {
        /// <summary>
        /// Native call returning the user's UI language ID.
        /// </summary>
        [DllImport("Kernel32.dll")]
        private static extern ushort GetUserDefaultUILanguage();

        /// <summary>
        /// Gets the culture configured as user language in the SIDEXIS options.
        /// </summary>
        /// <returns>The culture, or null if no language is configured.</returns>
        public static CultureInfo GetSidexisClientCulture()
        {
            // Null when the options manager cannot be created; the empty default means the option
            // is not set.
            var option = OptManFactory.GetOptMan()?.GetOption(OptManOptions.UserLanguage.ToString(), "");

            // The option holds a numeric culture ID; text that is not a number makes
            // Convert.ToInt32 throw.
            return !string.IsNullOrEmpty(option) ? TryGetCultureInfo(Convert.ToInt32(option)) : null;
        }

        /// <summary>
        /// Gets the neutral culture of the current UI culture.
        /// </summary>
        public static CultureInfo GetCurrentUICulture()
        {
            return FindParentNeutralCulture(CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Gets the cultures listed in the AvailableLanguages application setting.
        /// If that isn't available English is used as a fallback.
        /// </summary>
        public static List<CultureInfo> GetAvailableCultures()
        {
            // explicit 'Distinct' call is a safeguard against multiple registry entries that represent same language culture
            return GetAvailableLanguages().Select(TryGetCultureInfo).Where(culture => culture != null).OrderBy(culture => culture.Name).Distinct().ToList();
        }

        /// <summary>
        /// The setting is a comma list such as "en,de"; entries are not trimmed, so " de" does not
        /// resolve and is dropped.
        /// </summary>
        private static List<string> GetAvailableLanguages()
        {
            var availableLanguages = new List<string>();
            var availableLanguagesString = ConfigurationManager.AppSettings["AvailableLanguages"];
            if (!string.IsNullOrEmpty(availableLanguagesString))
            {
                // When the setting is empty or missing, the list falls back to English only.
                availableLanguages = new List<string>(availableLanguagesString.Split(','));
            }
            else
            {
                // English is always included by default in any client incarnation
                availableLanguages.Add("en");
            }
            return availableLanguages;
        }

        /// <summary>
        /// Walks up the parent chain of the given culture until a neutral culture is found.
        /// </summary>
        public static CultureInfo FindParentNeutralCulture(CultureInfo cultureInfo)
        {
            var devManCulture = cultureInfo;

            // Recursion ends at a neutral culture or at the invariant culture, which is its own
            // parent; for example, de-AT gives de.
            if (!devManCulture.IsNeutralCulture && !devManCulture.Equals(CultureInfo.InvariantCulture))
            {
                devManCulture = FindParentNeutralCulture(devManCulture.Parent);
            }

            return devManCulture;
        }

        private static CultureInfo TryGetCultureInfo(String code)
        {
            try
            {
                // An unknown code is turned into null so callers can filter it out.
                return CultureInfo.GetCultureInfo(code);//never returns null only a Culture not found exception
            }
            catch
            {
                return null;
            }
        }

        private static CultureInfo TryGetCultureInfo(Int32 code)
        {
            try
            {
                // Unknown numeric IDs give null instead of throwing.
                return CultureInfo.GetCultureInfo(code);//never returns null only a Culture not found exception
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the neutral culture of the user's default operating system UI language.
        /// </summary>
        public static CultureInfo GetUserDefinedOperatingSystemCulture()
        {
            // The language ID goes to the int constructor, which throws if it is not recognised.
            return FindParentNeutralCulture(new CultureInfo(GetUserDefaultUILanguage()));
        }
    }
}
