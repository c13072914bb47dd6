/*
 * Holds the frame corrector's configuration, serialized under the XML root Params. It covers
 * calibration-preparation masking criteria, calibration options, dark-frame and skip counts, a
 * vendor-serial check flag, a bounded image stack size and a nested post-processing block. The
 * parameterless constructor fills every default, and the ImageType constructor runs it first and
 * then replaces only PostProcessing. The replacement's Enabled flag comes from classifying the
 * recording's program number into a ProgramType in IdentifyProgram and from a separate match on
 * one program and sequence.
 */
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.CommonUtils;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

using FFPAjatWrapperDefinitions = Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public partial class AjatFrameCorrectorParameter : BasicExtraDebugOutputParameter
    {
        /// <summary>
        /// A public field rather than a property; XmlSerializer handles both, so it is still part
        /// of the stored XML.
        /// </summary>
        public FFPAjatWrapperCalibrationPrepareParameters PrepareParams;

        public FFPAjatWrapperCalibrationOptions CaliOptions;

        public int MaxNumDark;

        public int KVIncrementRegions { get; set; }

        public int InitialDCFramesToSkip { get; set; }

        public bool CheckVendorSerialNumber { get; set; }

        public PostProcessingParameter PostProcessing { get; set; }

        /// <summary>
        /// Backing field for ImageStackSize, assigned only in its setter, so the range check
        /// applies to every write through the property.
        /// </summary>
        private uint _imageStackSize;

        public uint ImageStackSize
        {
            set
            {
                // Accepted range is 1 to 5000 inclusive: 0 fails value > 0 and 5001 fails value <=
                // 5000u. The value returned by MiscStaticTools.PropertyCheck is what gets stored.
                _imageStackSize = MiscStaticTools.PropertyCheck(value, value > 0 && value <= 5000u, "ImageStackSize out of range.");
            }
            get
            {
                return _imageStackSize;
            }
        }

        /// <summary>
        /// All six gain ranges share a global band of 0.3 to 3. The three whole-image ranges use a
        /// local band of 0.7 to 1.5, and the three edge ranges use a wider local band of 0.3 to 2.
        /// These assignments rely on the PrepareParams constructor creating MaskingCriteria and on
        /// that object creating every range; otherwise they would dereference null.
        /// </summary>
        public AjatFrameCorrectorParameter()
        {
            PrepareParams = new FFPAjatWrapperCalibrationPrepareParameters();
            PrepareParams.MaskingCriteria.MaxGain.GlobalHigh = 3f;
            PrepareParams.MaskingCriteria.MaxGain.GlobalLow = 0.3f;
            PrepareParams.MaskingCriteria.MaxGain.LocalHigh = 1.5f;
            PrepareParams.MaskingCriteria.MaxGain.LocalLow = 0.7f;

            PrepareParams.MaskingCriteria.MinGain.GlobalHigh = 3f;
            PrepareParams.MaskingCriteria.MinGain.GlobalLow = 0.3f;
            PrepareParams.MaskingCriteria.MinGain.LocalHigh = 1.5f;
            PrepareParams.MaskingCriteria.MinGain.LocalLow = 0.7f;

            PrepareParams.MaskingCriteria.MedianGain.GlobalHigh = 3f;
            PrepareParams.MaskingCriteria.MedianGain.GlobalLow = 0.3f;
            PrepareParams.MaskingCriteria.MedianGain.LocalHigh = 1.5f;
            PrepareParams.MaskingCriteria.MedianGain.LocalLow = 0.7f;

            PrepareParams.MaskingCriteria.MaxGainEdge.GlobalHigh = 3f;
            PrepareParams.MaskingCriteria.MaxGainEdge.GlobalLow = 0.3f;
            PrepareParams.MaskingCriteria.MaxGainEdge.LocalHigh = 2f;
            PrepareParams.MaskingCriteria.MaxGainEdge.LocalLow = 0.3f;

            PrepareParams.MaskingCriteria.MinGainEdge.GlobalHigh = 3f;
            PrepareParams.MaskingCriteria.MinGainEdge.GlobalLow = 0.3f;
            PrepareParams.MaskingCriteria.MinGainEdge.LocalHigh = 2f;
            PrepareParams.MaskingCriteria.MinGainEdge.LocalLow = 0.3f;

            PrepareParams.MaskingCriteria.MedianGainEdge.GlobalHigh = 3f;
            PrepareParams.MaskingCriteria.MedianGainEdge.GlobalLow = 0.3f;
            PrepareParams.MaskingCriteria.MedianGainEdge.LocalHigh = 2f;
            PrepareParams.MaskingCriteria.MedianGainEdge.LocalLow = 0.3f;

            PrepareParams.MaskingCriteria.EdgeRegionWidth = 3;
            PrepareParams.MaskingCriteria.EdgeRegionHeight = 3;

            PrepareParams.MaskingCriteria.NeighHeight = 5;
            PrepareParams.MaskingCriteria.NeighWidth = 5;

            // The object initializer sets only the limiter kind (absolute) and a limit of 0; every
            // other member of the options object keeps whatever its own constructor gives it.
            CaliOptions = new FFPAjatWrapperCalibrationOptions()
            {
                SignalLimiter = FFPAjatWrapperDefinitions.AjatSignalLimiterWrapper.AJAT_SLFCM_LIMITER_ABS,
                SignalLimit = 0,
            };

            MaxNumDark = 250;
            KVIncrementRegions = 7;
            InitialDCFramesToSkip = 15;
            CheckVendorSerialNumber = true;

            PostProcessing = new PostProcessingParameter();
            // Assigned through the property, so the 1 to 5000 check also runs on the default of
            // 100.
            ImageStackSize = 100;
        }

        /// <summary>
        /// Runs the parameterless constructor first, so every other default stays, then swaps in a
        /// PostProcessingParameter built from imageType. The default PostProcessingParameter
        /// created there is discarded.
        /// </summary>
        public AjatFrameCorrectorParameter(RecordingBeginV2.ImageType imageType) : this()
        {
            PostProcessing = new PostProcessingParameter(imageType);
        }

        [Serializable]
        [XmlRoot(ElementName = "PostProcessing")]
        public partial class PostProcessingParameter
        {
            public bool Enabled { get; set; }

            public GapCorrectionMethodEnum GapCorrectionMethod { get; set; }

            public GlobalCorrectionMethodEnum GlobalCorrectionMethod { get; set; }

            /// <summary>
            /// Every PostProcessingParameter starts from these values; the ImageType constructor
            /// changes only Enabled.
            /// </summary>
            public PostProcessingParameter()
            {
                Enabled = true;
                GapCorrectionMethod = GapCorrectionMethodEnum.AJAT_FGCM_HL1;
                GlobalCorrectionMethod = GlobalCorrectionMethodEnum.AJAT_GFCM_FLATIMAGE1_WITH_BSC;
            }

            public PostProcessingParameter(RecordingBeginV2.ImageType imageType) : this()
            {
                // Post-processing is off for recordings classified as Apkp and for the seven-point
                // verification program with sequence 9700. Example: with RecordingKind set to
                // basic calibration and ProgramNr FCT_INTRAORAL_7POINTCALIBRATION_FULLFRAME_300,
                // the first switch in IdentifyProgram returns Apkp, IsAPKP is true, and Enabled
                // becomes false.
                Enabled = !IsAPKP(imageType) && !IsSevenPointCalibration(imageType.ProgramNr, imageType.SequenceID);
            }

            /// <summary>
            /// In both enums the member order sets the underlying values 0 to 4. XmlSerializer
            /// writes enums by name, so renaming a member changes the stored XML, while reordering
            /// changes only the numeric values.
            /// </summary>
            public enum GapCorrectionMethodEnum
            {
                AJAT_FGCM_NONE,
                AJAT_FGCM_HL1,
                AJAT_FGCM_HL1_COLUMNWISE,
                AJAT_FGCM_CAL1,
                AJAT_FGCM_DUMMY,
            }

            public enum GlobalCorrectionMethodEnum
            {
                AJAT_GFCM_NONE,
                AJAT_GFCM_FLATIMAGE1,
                AJAT_GFCM_FLATIMAGE1_WITH_BSC,
                AJAT_GFCM_FLATIMAGE1_ONLY_BSC,
                AJAT_GFCM_DUMMY,
            }

            /// <summary>
            /// Compares ProgramNr and SequenceID directly without calling IdentifyProgram, so the
            /// result does not depend on RecordingKind or on generic substitution.
            /// </summary>
            private static bool IsSevenPointCalibration(P2K_EO_FCTID_TYPE program, long sequenceId)
            {
                return program == P2K_EO_FCTID_TYPE.FCT_INTRAORAL_7POINTCALIBVERIFICATION_500 && sequenceId == 9700;
            }

            /// <summary>
            /// Every ProgramType other than Apkp, including Unknown, makes this false.
            /// </summary>
            private static bool IsAPKP(RecordingBeginV2.ImageType imageType)
            {
                var programType = IdentifyProgram(imageType);
                return programType == ProgramType.Apkp;
            }

            /// <summary>
            /// Classification runs in a fixed order and the first match wins: the calibration
            /// switch, generic-to-preselected substitution, the ceph range, the reserved range, the
            /// explicit switch, the intraoral ranges and finally the sequence 59580 check. Moving a
            /// step changes the result for any program that more than one step would match.
            /// </summary>
            private static ProgramType IdentifyProgram(RecordingBeginV2.ImageType imageType)
            {
                var programType = imageType.ProgramNr;
                // Calibration recordings reach the general checks below only through the continuous
                // case's preselected program. Any program not listed here gives Unknown.
                if (imageType.RecordingKind == P2K_EO_FCTID_TYPE.EVVOVIK_GRABLIB_RECORDING_MODE_BASIC_CALIBRATION)
                {
                    switch (programType)
                    {
                        case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_DENTINTENSITYCALIBRATION_300:
                        case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_ALUMINIUMEQUALIZATION_300:
                        case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_IAC_REFERENCE_CALIBRATION_300:
                        case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_CALIBRATION_BASIC_300:
                        case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_STATIC_CALIBRATION_300:
                        case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_BASIC_CALIBRATION_ALU_30:
                        case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_BASIC_CALIBRATION_ONLY_DARKS_30:
                            return ProgramType.Intraoral;

                        case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_FSFF_CALIBRATION_300:
                            return ProgramType.Sided;

                        case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_BASIC_CALIBRATION_ONLY_7_POINT_30:
                        case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_7POINTCALIBRATION_FULLFRAME_300:
                        case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_7POINTCALIBRATION_SNAPIN_300:
                            return ProgramType.Apkp;

                        case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_BASIC_CALIBRATION_ONLY_V5_9600:
                            // With sequence 39600 this program counts as Apkp. Otherwise the
                            // preselected program is classified by the general checks below.
                            if (imageType.SequenceID == 39600)
                            {
                                return ProgramType.Apkp;
                            }
                            // Leaves the switch holding the preselected program, and that value
                            // still goes through the generic check below.
                            programType = imageType.PreselProgramNr;
                            break;
                        default:
                            return ProgramType.Unknown;
                    }
                }

                // A generic program number is replaced by the preselected one before any range or
                // switch test, so a generic recording is classified by what was preselected.
                if (MiscStaticTools.IsGeneric(programType))
                {
                    programType = imageType.PreselProgramNr;
                }

                // The lower bound is inclusive and the upper bound exclusive, so
                // FCT_INTRAORAL_CEPH_FULLHEAD_PERIO_DYNAMIC itself falls through to the later
                // checks.
                if (programType >= P2K_EO_FCTID_TYPE.FCT_INTRAORAL_CEPH_3_9_GENERIC && programType <
                P2K_EO_FCTID_TYPE.FCT_INTRAORAL_CEPH_FULLHEAD_PERIO_DYNAMIC)
                {
                    return ProgramType.Unknown;
                }

                // Reserved program numbers, again with an exclusive upper bound, are told apart
                // only by sequence: 9600 or 9640 gives Apkp, anything else Unknown, and no later
                // check is reached.
                if (programType >= P2K_EO_FCTID_TYPE.P2K_EO_FCTID_VARIOUS_RESERVED_0 && programType <
                P2K_EO_FCTID_TYPE.P2K_EO_FCTID_VARIOUS_RESERVED_255)
                {
                    if (imageType.SequenceID == 9600
                    || imageType.SequenceID == 9640)
                    {
                        return ProgramType.Apkp;
                    }
                    return ProgramType.Unknown;
                }

                // This switch runs before the ranges below, so a program listed here keeps its
                // type even if it also lies in an intraoral range. FCT_INTRAORAL_PROGRAM_000E
                // returns Unknown here and so never reaches the range test.
                switch (programType)
                {
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_NORMAL_80:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_NORMAL_100:
                        return ProgramType.Intraoral;

                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_INVERSE_300_400:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_INVERSE_400_500:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_INVERSE_400:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_INVERSE_300_400_7POINTFOR_CEREC_DATAACQUISITION:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_INVERSE_INVERS_DENSITYCALIBRATION:
                        return ProgramType.IAC;

                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_0015:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_030B:
                        return ProgramType.Ceph;

                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_FULL_OPG_LOWMAGFACTOR_TOOTH_ENHANCED_7SEC_500:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_7POINTCALIBVERIFICATION_500:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_FULL_OPG_LOWMAGFACTOR_JAW_ENHANCED_7SEC_500:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_BITEWING_ENHANCED_7SEC_500:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_FULL_OPG_NORMAL_TOOTH_7SEC_500:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_FULL_OPG_NORMAL_JAW_7SEC_500:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_16S_OPG_JAW:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_16S_OPG_TOOTH:
                        return ProgramType.Ortho;

                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_TMJRX_10S:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_0014:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_0202:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_0306:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_0307:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_0308:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_0309:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_030A:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_030F:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_0310:
                        return ProgramType.Sided;

                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_BASIC_CALIBRATION_300:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_CONTRASTCALIBRATION_300:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_0019:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_0201:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_0305:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_030E:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_0314:
                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_0315:
                        return ProgramType.Apkp;

                    case P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_000E:
                        return ProgramType.Unknown;
                }

                // Both ranges are inclusive at each end.
                if ((programType >= P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_0001 && programType <= P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PAEDIATRIC_150)
                    || (programType >= P2K_EO_FCTID_TYPE.FCT_INTRAORAL_PROGRAM_0300 && programType <= P2K_EO_FCTID_TYPE.FCT_INTRAORAL_INVERSE_PAEDIATRIC))
                {
                    return ProgramType.Intraoral;
                }

                // Reached only by programs that matched nothing above; sequence 59580 then gives
                // Sided, otherwise Unknown.
                if (imageType.SequenceID == 59580)
                {
                    return ProgramType.Sided;
                }

                return ProgramType.Unknown;
            }
        }
    }
}
