/*
 * Keeps the current language as an integer culture code, copies it into the shared metadata store
 * under "culture", and turns it into a CultureInfo or Translator on demand. Language is -1 until
 * SetLanguage runs, and GetCulture logs a warning when the resolver returns a message.
 */
#region Usings

using System.Globalization;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.Translation;
using Evvovik.DataProcessing.Server.Interfaces;

#endregion

namespace Evvovik.DataProcessing.Server.DPManager
{
    public class DPLanguageManager : IDPLanguageManager
    {
        #region Fields

        private Logger _logger;
        private DPMetaDataStorage _globalMetaData;

        #endregion

        #region Constructors

        public DPLanguageManager(DPMetaDataStorage globalMetaData)
        {
            _logger = new Logger("DPLanguageManager");
            _globalMetaData = globalMetaData;

            // -1 means no language has been set yet, but GetCulture still passes it to the
            // resolver.
            Language = -1;
        }

        #endregion

        #region Properties

        public int Language { get; private set; }

        #endregion

        #region Methods

        public void SetLanguage(int culture)
        {
            _logger.Info("SetLanguage: culture={0}", culture);
            Language = culture;
            // Also stores the code in the shared metadata so code holding the same storage can
            // read it.
            _globalMetaData.SetMetaData("culture", culture, false);
        }

        #endregion

        public CultureInfo GetCulture()
        {
            string msgDetail;
            var culture = MiscStaticTools.GetCulture(Language, out msgDetail);
            if (!string.IsNullOrEmpty(msgDetail))
            {
                _logger.Warn(msgDetail);
            }
            return culture;
        }

        public Translator GetTranslator()
        {
            // Builds a new Translator on each call from the culture current at that moment.
            return new Translator(GetCulture());
        }
    }
}
