using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.DataProcessing.Plugins.ShadingExtractor
{
    /// <summary>
    /// Compatibility class for implementation of the Shading-Extractor, which is using the semantics
    /// of the Gain-Gnerator, which is FH2-specific.
    /// </summary>

    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class ShadingExtractorParameter
    {
        #region Construction

        /// <summary>
        /// Defaults apply to every calibration type not listed in the switch below, and XML
        /// deserialization starts from these values too, so any element absent from the XML keeps
        /// them.
        /// </summary>
        public ShadingExtractorParameter()
        {
            DropFrames = 5;
            UseFrames = 200;
            OperationMode = CalibrationMode.GAIN_OFFSET_SE;
            DoseNormalization = true;
        }

        /// <summary>
        /// Create a set of parameter based on the SCM-configuration
        /// </summary>
        /// <param name="calibMainType">The type of calibration (offsetmap, gainmap, ...)</param>
        /// <param name="useMultiPart">If we are in a dual-operation-mode, should MultiPartAcquisition be used</param>
        public ShadingExtractorParameter(CALIB_MAIN_TYPE calibMainType, bool useMultiPart = false) : this()
        {
            // The multi-part check runs before any defaults are overridden, so requesting it
            // always throws, whatever the calibration type.
            if (useMultiPart)
            {
                throw new InvalidOperationException("MultiPart mode not supported");
            }

            // OFFSET and SINGLE_PCD set identical values: 10 dropped and 4000 used frames, with no
            // dose normalization. Only the frame counts and that flag differ from the defaults.
            switch (calibMainType)
            {
                case CALIB_MAIN_TYPE.OFFSET:
                    DropFrames = 10;
                    UseFrames = 4000;
                    OperationMode = CalibrationMode.GAIN_OFFSET_SE;
                    DoseNormalization = false;
                    break;
                case CALIB_MAIN_TYPE.SINGLE_PCD:
                    DropFrames = 10;
                    UseFrames = 4000;
                    OperationMode = CalibrationMode.GAIN_OFFSET_SE;
                    DoseNormalization = false;
                    break;
            }
        }

        #endregion

        #region Public Members

        public CalibrationMode OperationMode { get; set; }

        public int DropFrames { get; set; }

        public int UseFrames { get; set; }

        public bool DoseNormalization { get; set; }

        #endregion

        #region Enumerations

        public enum CalibrationMode
        {
            /// <summary>
            /// The numeric values are what gets stored when the mode is persisted, so existing
            /// entries must keep their numbers.
            /// </summary>
            [Obsolete]
            GAIN_OFFSET_ME = 0,
            GAIN_OFFSET_SE = 1,
            [Obsolete]
            DIAPHRAGM = 2,
        }

        #endregion
    }
}
