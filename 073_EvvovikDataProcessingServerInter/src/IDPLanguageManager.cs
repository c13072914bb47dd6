using System.Globalization;
using Evvovik.DataProcessing.Tools.Translation;

namespace Evvovik.DataProcessing.Server.Interfaces
{
    /// <summary>
    /// Language manager class.
    /// </summary>
    public interface IDPLanguageManager
    {
        /// <summary>
        /// Returns culture info for current set language.
        /// </summary>
        /// <returns>Locale as culture info.</returns>
        CultureInfo GetCulture();

        /// <summary>
        /// Gets the language as int {0 = de, 1 = en}.
        /// </summary>
        int Language { get; }

        /// <summary>
        /// Returns the current translator containing translations for the current locale.
        /// </summary>
        /// <returns>Current translator.</returns>
        Translator GetTranslator();

        /// <summary>
        /// Sets the language.
        /// </summary>
        /// <param name="culture">culture {0 = de, 1 = en}</param>
        void SetLanguage( int culture );
    }
}
