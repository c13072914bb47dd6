/*
 * Declares culture selection by integer identifier, with CultureInfo and translator accessors for
 * it.
 */
using System.Globalization;

using Evvovik.DataProcessing.Tools.Translation;

namespace Evvovik.DataProcessing.Server.DPManager
{
    public interface IDPLanguageManager
    {
        void SetLanguage(int culture);
        CultureInfo GetCulture();
        int Language { get;}
        Translator GetTranslator();
    }
}
