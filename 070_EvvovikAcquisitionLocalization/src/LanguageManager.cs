using Evvovik.Acquisition.Localization.Properties;
using System.Globalization;
using System.Resources;
namespace Evvovik.Acquisition.Localization
{
    /// <summary>
    /// Singleton class defining current culture info.
    /// </summary>
    public class LanguageManager
    {
        private static LanguageManager _objSingleton;

        /// <summary>
        /// 1033 is the US English locale identifier.
        /// </summary>
        private CultureInfo _currentLanguage = new CultureInfo(1033); // default: English = 1033

        private LanguageManager()
        {
            // The constructor re-applies the default culture so the three resource classes hold US
            // English before any caller changes the language.
            SetCurrentLanguage(_currentLanguage);
        }

        /// <summary>
        /// Singleton instance of the <see cref="LanguageManager"/> class.
        /// </summary>
        public static LanguageManager getInstance()
        {
            // The check and the assignment are not locked, so two threads arriving first may each
            // build an instance.
            if (_objSingleton == null)
            {
                _objSingleton = new LanguageManager();
            }
            return _objSingleton;
        }

        /// <summary>
        /// Current culture info
        /// </summary>
        public CultureInfo GetCurrentLanguage()
        {
            return _currentLanguage;
        }

        /// <summary>
        /// Sets the current culture info and resources.
        /// </summary>
        /// <param name="cultureInfo">Culture info.</param>
        public void SetCurrentLanguage(CultureInfo cultureInfo)
        {
            _currentLanguage = cultureInfo;

            // All three resource classes must be updated together, or their texts appear in mixed
            // languages.
            MediaBaseDescriptorResources.Culture = cultureInfo;
            ErrorMessageResources.Culture = cultureInfo;
            GeneralMessageResources.Culture = cultureInfo;
        }
    }
}
