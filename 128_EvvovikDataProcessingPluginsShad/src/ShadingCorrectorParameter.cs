/*
 * Holds the settings for a shading-correction step and serializes them to XML under a "Params"
 * root element. The constructors first fill in defaults chosen by calibration mode. The
 * recording-based constructor then replaces only the binning mode, using the recording's pixel
 * binning and diaphragm filter type.
 */
using Evvovik.Acquisition.Common.Defines;
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.ShadingCorrector
{
    [Serializable()]
    [XmlRoot(ElementName = "Params")]
    public class ShadingCorrectorParameter
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; this one defaults to shading
        /// mode, and deserialized element values then overwrite the properties.
        /// </summary>
        public ShadingCorrectorParameter()
            : this(CALIB_MAIN_TYPE.CMtShading)
        { }
        public ShadingCorrectorParameter(CALIB_MAIN_TYPE opMode)
        {
            // Bit depth 16, salt-pepper off, zero salt-pepper threshold and zero AdditionalCu are
            // the same for every mode.
            BitDepth = 16;
            ApplySaltPepper = false;
            SaltPepperThreshold = 0f;
            OpMode = opMode;
            AdditionalCu = 0f;
            // Only CMtShading gets blemish threshold 1000, dose normalization and CSt3x3x0
            // binning; geometry, metal and any other mode share 100, no normalization and
            // SHADING_B1x1.
            switch (opMode)
            {
                case CALIB_MAIN_TYPE.CMtShading:
                    BlemishThreshold = 1000;
                    DoseNormalization = true;
                    BinningMode = CALIB_SUB_TYPE.CSt3x3x0;
                    break;

                case CALIB_MAIN_TYPE.CMtGeometry:
                case CALIB_MAIN_TYPE.CMtMetal:
                default:
                    BlemishThreshold = 100;
                    DoseNormalization = false;
                    BinningMode = CALIB_SUB_TYPE.SHADING_B1x1;
                    break;
            }
        }
        /// <summary>
        /// imgBegin, its Image and its Diaphragm must be non-null. Example: CMtGeometry with binned
        /// pixels and a 15mm filter keeps BlemishThreshold 100 and DoseNormalization false, with
        /// BinningMode CSt3x3x1.
        /// </summary>
        public ShadingCorrectorParameter(CALIB_MAIN_TYPE opMode, RecordingBeginV2 imgBegin)
            : this(opMode)
        {
            // Pbm000 recordings always get SHADING_B1x1 and skip the diaphragm filter check, so the
            // filter type only matters for binned recordings.
            if (imgBegin.Image.PixelBinning == PixelBinningMode.Pbm000)
            {
                BinningMode = CALIB_SUB_TYPE.SHADING_B1x1;
                return;
            }
            switch (imgBegin.Diaphragm.FilterType)
            {
                // 7mm
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_7MM:
                    BinningMode = CALIB_SUB_TYPE.CSt1x1x1;
                    break;
                // 15mm
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_15MM:
                    BinningMode = CALIB_SUB_TYPE.CSt3x3x1;
                    break;
                // 12mm
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_12MM:
                default:
                    BinningMode = CALIB_SUB_TYPE.CSt3x3x0;
                    break;
            }
        }

        public bool ApplySaltPepper { get; set; }
        public CALIB_SUB_TYPE BinningMode { get; set; }
        public int BitDepth { get; set; }
        public int BlemishThreshold { get; set; }
        public bool DoseNormalization { get; set; }
        public CALIB_MAIN_TYPE OpMode { get; set; }
        public float AdditionalCu { get; set; }
        public float SaltPepperThreshold { get; set; }
    }
}
