/*
 * Holds the settings for a blemish corrector, stored as XML under a root element named "Params".
 * The parameterless constructor fills in defaults, and the mode-based constructor starts from
 * those defaults before overriding the mode fields.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.BlemishCorrector
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class BlemishCorrectorParameter
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create the object before it sets
        /// properties read from XML.
        /// </summary>
        public BlemishCorrectorParameter()
        {
            BlemishThreshold = 100;
            OpMode = Evvovik.Acquisition.Common.Defines.CALIB_MAIN_TYPE.FPD_CALIB_TYPE_CURVES;
            BinningMode = Evvovik.Acquisition.Common.Defines.CALIB_SUB_TYPE.FPD_CALIB_SUB_TYPE_DEFAULT;
            SaltPepperThreshold = 0f;
            DoSaltPepperFilter = true;
        }

        /// <summary>
        /// Calling this() first keeps the default thresholds. Only FPD_CALIB_TYPE_NONE_CURVES turns
        /// the salt-and-pepper filter off, and every other opmode leaves it on.
        /// </summary>
        public BlemishCorrectorParameter(Evvovik.Acquisition.Common.Defines.CALIB_MAIN_TYPE opmode, Evvovik.Acquisition.Common.Defines.CALIB_SUB_TYPE binningMode)
            : this()
        {
            OpMode = opmode;
            BinningMode = binningMode;
            if (opmode == Evvovik.Acquisition.Common.Defines.CALIB_MAIN_TYPE.FPD_CALIB_TYPE_NONE_CURVES)
            {
                DoSaltPepperFilter = false;
            }
        }

        public Evvovik.Acquisition.Common.Defines.CALIB_SUB_TYPE BinningMode { get; set; }

        public int BlemishThreshold { get; set; }

        public Evvovik.Acquisition.Common.Defines.CALIB_MAIN_TYPE OpMode { get; set; }

        public float SaltPepperThreshold { get; set; }

        public bool DoSaltPepperFilter { get; set; }
    }
}
