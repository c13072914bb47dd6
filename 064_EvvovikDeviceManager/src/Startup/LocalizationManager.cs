/*
 * Picks the UI culture at startup and makes it the default for all threads and for the language of
 * WPF elements. Candidates are tried in order: the culture saved in LanguageSettings, the culture
 * from DeviceManagerLocalization's client lookup, and then the operating system user culture. Each
 * candidate is accepted only if it is among the available cultures, and the first two are first
 * reduced with FindParentNeutralCulture. English is used otherwise. The chosen culture is saved
 * back, so the next start tries it first.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using Evvovik.DeviceManager.API.Internal;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Settings;

namespace Evvovik.DeviceManager.Startup
{
    class LocalizationManager
    {
        private readonly ISettingsService _settingsService;

        public LocalizationManager()
        {
            // Uses its own SettingsService with a null logger rather than one from the container;
            // both read and write the same per-machine files.
            _settingsService = new SettingsService(NullLogger<SettingsService>.Instance);
        }

        public void SetDefaultUiCulture()
        {
            CultureInfo culture = GetPreferredCulture();

            if (culture == null)
                return;

            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;

            XmlLanguage xmlLang = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.Name);
            // OverrideMetadata on FrameworkElement throws if it is called a second time for the
            // same type, so this method runs once per process.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(xmlLang));

            var settings = new LanguageSettings(culture);
            // SaveSettings skips the write and raises no event when the stored culture already
            // equals this one.
            _settingsService.SaveSettings(settings);
        }

        private CultureInfo GetPreferredCulture()
        {
            try
            {
                List<CultureInfo> availableCultures = DeviceManagerLocalization.GetAvailableCultures();

                // first try the last language used in settings
                var settings = _settingsService.LoadSettings<LanguageSettings>();
                if (!string.IsNullOrEmpty(settings?.CultureInfoCode))
                {
                    CultureInfo cultureInfo = CultureInfo.GetCultureInfo(settings.CultureInfoCode);
                    cultureInfo = DeviceManagerLocalization.FindParentNeutralCulture(cultureInfo);
                    if (availableCultures.Contains(cultureInfo))
                    {
                        return cultureInfo;
                    }
                }

                // second try the Sidexis language
                var cultureFromSidexisClient = DeviceManagerLocalization.GetSidexisClientCulture();
                if (cultureFromSidexisClient != null)
                {
                    cultureFromSidexisClient = DeviceManagerLocalization.FindParentNeutralCulture(cultureFromSidexisClient);
                    if (availableCultures.Contains(cultureFromSidexisClient))
                    {
                        return cultureFromSidexisClient;
                    }
                }

                // as third try the Operating System user language
                var preferredCulture = DeviceManagerLocalization.GetUserDefinedOperatingSystemCulture();
                if (availableCultures.Contains(preferredCulture))
                {
                    return preferredCulture;
                }

                return CultureInfo.GetCultureInfo("en");
            }
            catch
            {
                // the UI culture is optional and shouldn't crash the application
            }

            // English is the fallback both when no candidate is available and when any lookup
            // throws.
            return CultureInfo.GetCultureInfo("en");
        }
    }
}
