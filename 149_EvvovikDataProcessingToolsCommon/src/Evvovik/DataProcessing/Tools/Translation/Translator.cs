using System.Globalization;
using System.Resources;

namespace Evvovik.DataProcessing.Tools.Translation
{
    /// <summary>
    /// User texts of the data processing in the given culture (English texts in Translator.resx;
    /// a satellite Translator.&lt;culture&gt;.resources adds a language).
    /// </summary>
    public class Translator
    {
        /// <summary>
        /// The base name must equal the manifest name of the embedded Translator.resx. Without
        /// neutral resources under that name, GetString throws MissingManifestResourceException
        /// instead of returning null.
        /// </summary>
        private static readonly ResourceManager Resources =
            new ResourceManager("Evvovik.DataProcessing.Tools.Translation.Translator", typeof(Translator).Assembly);

        private readonly CultureInfo _culture;

        public Translator(CultureInfo culture)
        {
            // A null culture falls back to the invariant culture, which reads the neutral English
            // texts and formats numbers invariantly.
            _culture = culture ?? CultureInfo.InvariantCulture;
        }

        public CultureInfo Culture => _culture;

        /// <summary>
        /// Each property looks its text up on every read. The property name and key must equal the
        /// resource entry's name, or the key itself is shown.
        /// </summary>
        public string GENERAL_INTERNALERROR => GetString("GENERAL_INTERNALERROR");

        public string GENERAL_INITIALIZATION => GetString("GENERAL_INITIALIZATION");

        public string GENERAL_MISSINGPREREQ => GetString("GENERAL_MISSINGPREREQ");

        public string GENERAL_METADATA_MISSING => GetString("GENERAL_METADATA_MISSING");

        public string GENERAL_NO_XRAY_FRAMES => GetString("GENERAL_NO_XRAY_FRAMES");

        public string MAR_DEACIVATED => GetString("MAR_DEACIVATED");

        public string MAR_TOOMUCHMETAL => GetString("MAR_TOOMUCHMETAL");

        public string FFPAN_FAILED => GetString("FFPAN_FAILED");

        public string FFPAN_UNPROCESSED_RAW_IMAGES => GetString("FFPAN_UNPROCESSED_RAW_IMAGES");

        public string AJATCOMPONENT_MISSINGSENSORDATA => GetString("AJATCOMPONENT_MISSINGSENSORDATA");

        public string AJATCOMPONENT_DECODEERROR => GetString("AJATCOMPONENT_DECODEERROR");

        public string AJATREORDERER_REORDERINGERROR => GetString("AJATREORDERER_REORDERINGERROR");

        public string AJATFRAMECORRECTOR_NOCALIB => GetString("AJATFRAMECORRECTOR_NOCALIB");

        public string AJATFRAMECORRECTOR_DECODEERROR => GetString("AJATFRAMECORRECTOR_DECODEERROR");

        public string ACQ_ABNORMALTERMINATION => GetString("ACQ_ABNORMALTERMINATION");

        public string TRACKDATA_NOTRACKDATA => GetString("TRACKDATA_NOTRACKDATA");

        public string TRACKDATA_UNUSABLE_FRAME => GetString("TRACKDATA_UNUSABLE_FRAME");

        public string TRACKDATA_UNKNOWNTRACK => GetString("TRACKDATA_UNKNOWNTRACK");

        public string TRACKDATA_DECODEERROR => GetString("TRACKDATA_DECODEERROR");

        public string PROJMAT_DECODEERROR => GetString("PROJMAT_DECODEERROR");

        public string RECORDINGBEGIN_DECODEERROR => GetString("RECORDINGBEGIN_DECODEERROR");

        public string RECORDINGEND_DECODEERROR => GetString("RECORDINGEND_DECODEERROR");

        public string RECORDINGEND_MISSING => GetString("RECORDINGEND_MISSING");

        public string DPMANAGER_NO_DATA_BEFORE_DC => GetString("DPMANAGER_NO_DATA_BEFORE_DC");

        public string DPMANAGER_NO2NDORDER_RECEIVED => GetString("DPMANAGER_NO2NDORDER_RECEIVED");

        public string DPMANAGER_OOM_2PARAMS => GetString("DPMANAGER_OOM_2PARAMS");

        /// <summary>
        /// There is no formatting helper for this text, so callers format it themselves.
        /// </summary>
        public string DPMANAGER_DISK_SPACE_LOW_3_PARAMS => GetString("DPMANAGER_DISK_SPACE_LOW_3_PARAMS");

        public string XRAY_XRAYERROR => GetString("XRAY_XRAYERROR");

        public string REORDERER_INVALIDDATATYPE => GetString("REORDERER_INVALIDDATATYPE");

        public string OMEGAFILTER_GENERAL_ERROR => GetString("OMEGAFILTER_GENERAL_ERROR");

        public string GEOCALIB_QUALITYFACTOR => GetString("GEOCALIB_QUALITYFACTOR");

        public string FBPRCU_NORECTIFICATION => GetString("FBPRCU_NORECTIFICATION");

        public string DICOMDS_DIRECTORYERROR => GetString("DICOMDS_DIRECTORYERROR");

        public string DARKCURRENT_DCERROR => GetString("DARKCURRENT_DCERROR");

        public string COLLIMATOR_UNCALIBRATED => GetString("COLLIMATOR_UNCALIBRATED");

        public string CALIBRATION_WRONGPARAMVALUES => GetString("CALIBRATION_WRONGPARAMVALUES");

        public string BLEMISHDETECT_MAXNUMBEREXCEEDED => GetString("BLEMISHDETECT_MAXNUMBEREXCEEDED");

        public string BLEMISHCORRECTOR_INITERROR => GetString("BLEMISHCORRECTOR_INITERROR");

        public string DPMANAGER_OOM_2PARAMSFormatted(object memoryNeeded, object memoryAvailable)
        {
            // Arguments are formatted in this translator's culture. A text with a placeholder
            // beyond {1} throws FormatException. A missing text yields the key, which has no
            // placeholders, so it comes back unchanged.
            return string.Format(_culture, DPMANAGER_OOM_2PARAMS, memoryNeeded, memoryAvailable);
        }

        /// <summary>
        /// Text for the key; the key itself when no text exists.
        /// </summary>
        public string GetString(string key)
        {
            // ResourceManager falls back through parent cultures to the neutral resources, so null
            // means no resource set holds the key.
            return Resources.GetString(key, _culture) ?? key;
        }
    }
}
