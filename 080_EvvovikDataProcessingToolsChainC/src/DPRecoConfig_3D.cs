/*
 * Builds the processing-chain description for a 3D cone-beam recording from its recording-begin
 * data, the data-processing configuration and the system options. The constructor fixes a set of
 * chain settings and the program type once, and every public method reads them to produce the
 * reconstruction chain, the post-processing and storage blocks, and the parts of the chain name.
 * For ordinary cone-beam recordings, each requested volume output gets its own branch behind a
 * shared log corrector. That branch is plain FBP, a two-pass metal artefact branch, or a
 * forward-projection difference branch. The static ResolveDefaultVolumeOutput overloads fill in
 * defaults in volume output descriptions before they are used.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.AlignmentOptimizer;
using Evvovik.DataProcessing.Plugins.BilateralPostFilter;
using Evvovik.DataProcessing.Plugins.CalibrationFileDataSink;
using Evvovik.DataProcessing.Plugins.DarkCurrentCorrector;
using Evvovik.DataProcessing.Plugins.DICOMDataSink;
using Evvovik.DataProcessing.Plugins.Detruncation;
using Evvovik.DataProcessing.Plugins.FBPRCU;
using Evvovik.DataProcessing.Plugins.FilterCorrector;
using Evvovik.DataProcessing.Plugins.ForwardProjector;
using Evvovik.DataProcessing.Plugins.GaussianHighLowPassPostFilter;
using Evvovik.DataProcessing.Plugins.ImageBlender;
using Evvovik.DataProcessing.Plugins.ImageCombine;
using Evvovik.DataProcessing.Plugins.ImageFilterCorrector;
using Evvovik.DataProcessing.Plugins.LogMinMaxRowCorrector;
using Evvovik.DataProcessing.Plugins.LUTFilter;
using Evvovik.DataProcessing.Plugins.MetalArtifactReduction.DetectionAndCorrection;
using Evvovik.DataProcessing.Plugins.MetalArtifactReduction.MetalReinsert;
using Evvovik.DataProcessing.Plugins.SIMWriterDataSink;
using Evvovik.DataProcessing.Plugins.TiffWriterDataSink;
using Evvovik.DataProcessing.Plugins.Utilities;
using Evvovik.DataProcessing.Plugins.VolumeBlender;
using Evvovik.DataProcessing.Plugins.VolumeCropPostFilter;
using Evvovik.DataProcessing.Plugins.WeightingCorrector;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Plugins.GeoCalibrator;
using Evvovik.DataProcessing.Plugins.Rectification;

namespace Evvovik.DataProcessing.Tools.ChainConfigCreator
{
    /// <summary>
    /// Every chain decision reads the readonly _chainsettings and ProgramType, which are set in the
    /// constructor, so an instance describes exactly one recording.
    /// </summary>
    public class DPRecoConfig_3D : IDPRecoConfig
    {
        /// <summary>
        /// Settings derived once from the recording begin and the system options. PostWeight,
        /// ShortScan and ShiftedDetector all follow from whether the volume area is 17x13, and
        /// ShortScan is the inverse of the other two.
        /// </summary>
        private struct ChainSettings3D
        {
            public P2K_EO_FCTID_TYPE VolArea;
            public P2K_EO_FCTID_TYPE Resolution;
            public P2K_EO_FCTID_TYPE BinningMode;
            /// <summary>
            /// Set to GPU_AMP when GPU reconstruction is enabled, otherwise CPU_FAST. CPU_FAST also
            /// adds a rectification step in CreateRCUPreProBlock and changes the chain name.
            /// </summary>
            public FBPRCUType RcuType;
            public bool PostWeight;
            public bool ShortScan;
            public bool ShiftedDetector;
            public ForwardProjectorType ForwardProjectorType;
            public VolumeCropMode CropMode;
            public bool WithSuperDetruncation;
        }

        /// <summary>
        /// Filled in the constructor and read by the chain-building and naming methods; it is never
        /// changed afterwards.
        /// </summary>
        private readonly ChainSettings3D _chainsettings;

        public DataProcessingConfiguration DpConfig { get; }
        public RecordingBeginV2 RecordingBegin { get; }
        public SystemOptions SystemOptions { get; }
        public ProgramType ProgramType { get; }

        public DPRecoConfig_3D(RecordingBeginV2 recordingBegin, DataProcessingConfiguration dpconfig, SystemOptions systemOptions)
        {
            DpConfig = dpconfig;
            RecordingBegin = recordingBegin;
            SystemOptions = systemOptions;
            // ConsolidateParameter reads RecordingBegin and SystemOptions, so both properties must
            // be assigned before this call.
            _chainsettings = ConsolidateParameter();
            // ProgramType drives most switches below, including those in NeedsMAR, NeedsCBAR and
            // the naming methods.
            ProgramType = ConfigCreatorCommon.IdentifyProgram(RecordingBegin.Image);
        }

        /// <summary>
        /// Only the first configured volume output is used, and no name prefix is applied.
        /// </summary>
        public IChainBlock CreatePostProcessingSteps()
        {
            // With no outputs configured, null is passed, so a default output is built and resolved.
            return CreatePostProcessingSteps("", DpConfig.VolumeOutput.Select(v => (VolumeInformation?)v).FirstOrDefault());
        }

        /// <summary>
        /// Calibration-like programs get either a geometry calibrator or no reconstruction chain.
        /// Every other program type falls through to the full cone-beam chain.
        /// </summary>
        public IChainBlock CreateReconstructionSteps()
        {
            // When the program number is generic, the preselected program number takes its place;
            // the same rule appears in GetChainNameAdditionalParts and ResolveDefaultVolumeOutput.
            var effectiveFct = MiscStaticTools.IsGeneric(RecordingBegin.Image.ProgramNr) ? RecordingBegin.Image.PreselProgramNr : RecordingBegin.Image.ProgramNr;
            switch (ProgramType)
            {
                // Blemish, Sided and CTDataAcq recordings get no reconstruction chain, signalled
                // by returning null.
                case ProgramType.Blemish:
                    return null;
                case ProgramType.Sided:
                    return null;
                case ProgramType.Adjust:
                case ProgramType.Geometry:
                    var param = new GeoCalibratorParameter(effectiveFct);
                    return new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<GeoCalibratorParameter, GeoCalibrator>("geoCalibrator", param), false);
                case ProgramType.CTDataAcq:
                    return null;
                // ConeBeamLowDose has no case of its own and reaches the default cone-beam chain
                // through the default label.
                case ProgramType.Unknown:
                default:
                    return CreateDefaultReconstructionSteps();
            }
        }

        /// <summary>
        /// With no prefix and no volume output, a cone-beam program yields a single SIM writer
        /// named FinalVolumeWriter and no DICOM sink.
        /// </summary>
        public IList<IChainBlock> CreateStorageSteps()
        {
            return CreateStorageSteps(string.Empty,null);
        }

        /// <summary>
        /// Main part of the chain name, chosen by program type. For the two cone-beam program types
        /// it reflects the RCU type: with GPU reconstruction enabled, GPU_AMP falls to the default
        /// and gives ConeBeamFBP; with it disabled, CPU_FAST gives ConeBeamFBPFast.
        /// </summary>
        public string GetChainNameRecoPart()
        {
            switch (ProgramType)
            {
                case ProgramType.Adjust:
                    return "Adjust";
                case ProgramType.Blemish:
                    return "Blemish";
                case ProgramType.Sided:
                    return "Calibration";
                case ProgramType.Geometry:
                    return "Geometry";
                case ProgramType.CTDataAcq:
                    return "3D";
                case ProgramType.ConeBeamLowDose:
                case ProgramType.Unknown:
                    switch (_chainsettings.RcuType)
                    {
                        case FBPRCUType.CPU_FAST:
                            return "ConeBeamFBPFast";
                        case FBPRCUType.CPU_REFERENCE:
                            return "ConeBeamFBPReference";
                        case FBPRCUType.GPU_OPENCL:
                            return "ConeBeamFBPOpenCL";
                        default:
                            return "ConeBeamFBP";
                    }
                default:
                    return "ConeBeam";
            }
        }

        /// <summary>
        /// Collects extra name parts in a fixed order: resolution, volume area, adjust or test
        /// variant, binning, then the MAR, CBAR and DCM markers. Example: an Unknown program with
        /// HR1 resolution, 8x8 area and 1x1 binning, whose single output has Default artefact mode
        /// and DICOM off, gives HD, 8x8, 1x1, MAR.
        /// </summary>
        public IEnumerable<string> GetChainNameAdditionalParts()
        {
            var effectiveFct = MiscStaticTools.IsGeneric(RecordingBegin.Image.ProgramNr) ? RecordingBegin.Image.PreselProgramNr : RecordingBegin.Image.ProgramNr;

            var preNamePart = new List<string>();
            // Resolution is named only for Unknown programs; a resolution mode outside the three
            // listed adds nothing.
            if (ProgramType == ProgramType.Unknown)
            {
                switch (_chainsettings.Resolution)
                {
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_HR1:
                        preNamePart.Add("HD");
                        break;
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_STD:
                        preNamePart.Add("SD");
                        break;
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_STD_LOW_DOSE:
                        preNamePart.Add("LowDose");
                        break;
                }
            }
            // Both cone-beam program types name their volume area. An area outside the four known
            // ones adds an empty string.
            if (new[] { ProgramType.Unknown, ProgramType.ConeBeamLowDose }.Contains(ProgramType))
            {
                preNamePart.Add(GetVolAreaString(_chainsettings.VolArea));
            }
            if (ProgramType == ProgramType.Adjust)
            {
                if (effectiveFct == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_ADJUST_3D_DIAPHRAGM)
                {
                    preNamePart.Add("Diaphragm");
                }
                if (effectiveFct == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_ADJUST_3D_SENSOR)
                {
                    preNamePart.Add("Sensor");
                }
            }
            if (ProgramType == ProgramType.CTDataAcq)
            {
                switch (effectiveFct)
                {
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_3D_TEST_DARK:
                        preNamePart.Add("Dark");
                        break;
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_3D_TEST_IMAGE:
                        preNamePart.Add("TestImage");
                        break;
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_3D_CONTROL_DIAPHRAGM:
                        preNamePart.Add("ControlDiaphragm");
                        break;
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_3D_OPEN_DIAPHRAGM:
                        preNamePart.Add("OpenDiaphragm");
                        break;
                    // Flood sensor calibration reuses the ControlDiaphragm name part and
                    // additionally adds the volume area.
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_VOL_SEQ_CARE_FLOOD_SENS_CALIB:
                        preNamePart.Add("ControlDiaphragm");
                        preNamePart.Add(GetVolAreaString(_chainsettings.VolArea));
                        break;
                }
            }
            // 1x1 binning is always named, while 2x2 is named only for Blemish recordings.
            switch (_chainsettings.BinningMode)
            {
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_1X1:
                    preNamePart.Add("1x1");
                    break;
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_2X2:
                    if (ProgramType == ProgramType.Blemish)
                    {
                        preNamePart.Add("2x2");
                    }
                    break;
            }
            // MAR and CBAR are added at most once each, if at least one output needs them. The
            // check uses the unresolved outputs, so NeedsMAR and NeedsCBAR decide what a Default
            // mode means.
            if (NeedsAnyMar())
            {
                preNamePart.Add("MAR");
            }
            if (NeedsAnyCBAR())
            {
                preNamePart.Add("CBAR");
            }
            // DCM is added when any output's DICOM mode is neither Off nor Both. This is the same
            // condition CreateStorageSteps uses to add a DICOM sink.
            if (DpConfig.VolumeOutput.Any(volInfo => volInfo.CreateDICOM != DicomMode.Off && volInfo.CreateDICOM != DicomMode.Both))
            {
                preNamePart.Add("DCM");
            }
            return preNamePart;
        }

        /// <summary>
        /// A missing output list yields false instead of an exception.
        /// </summary>
        private bool NeedsAnyMar()
        {
            if (DpConfig.VolumeOutput == null)
            {
                return false;
            }
            return DpConfig.VolumeOutput.Any(volInfo => NeedsMAR(volInfo));
        }

        private bool NeedsAnyCBAR()
        {
            if (DpConfig.VolumeOutput == null)
            {
                return false;
            }
            return DpConfig.VolumeOutput.Any(volInfo => NeedsCBAR(volInfo));
        }

        /// <summary>
        /// The log corrector comes first. Non-MAR outputs hang behind one shared FBP pre-processing
        /// chain, while MAR outputs build their own pre-processing inside CreateMARDoubleRecon and
        /// attach directly after the log corrector.
        /// </summary>
        private IChainBlock CreateDefaultReconstructionSteps()
        {
            var logparam = new LogCorrectorParameter();
            IChainBlock logBlock = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<LogCorrectorParameter, LogMinMaxRowCorrector>("LogCorrector", logparam), false);

            IChainBlock fbpChain;
            FBPRCUParameter standardparam;
            // standardparam is the RCU parameter produced by the shared pre-processing, and every
            // non-MAR output reuses it for its RCU or CBAR block.
            fbpChain = CreateRCUPreProBlock("", false, false, out standardparam);

            // volFirstBlocks collects branches that follow the shared pre-processing;
            // volMergeInputs collects branches attached right after the log corrector.
            var volFirstBlocks = new List<IChainBlock>();
            var volMergeInputs = new List<IChainBlock>();

            // This counter only serves to derive the name prefix.
            var volumeOutput = 0;
            // Each configured output produces exactly one branch, which is either the MAR form or
            // the non-MAR form.
            foreach (var volOutInfo in DpConfig.VolumeOutput)
            {
                // The first output has no prefix and later ones get B plus their index. For
                // example, the third output uses B2, so its RCU is named B2RCU.
                var localprefix = volumeOutput >= 1 ? "B" + volumeOutput : "";

                IChainBlock volRecoOutChain = null;
                // Rotated outputs are written as VOLUME_ROTATE, all others as REC_VOLUME_PHYSICAL.
                var dort = volOutInfo.Rotate45 ? DataObjectResultType.VOLUME_ROTATE : DataObjectResultType.REC_VOLUME_PHYSICAL;
                // MAR takes precedence over CBAR at this point; CBAR for a MAR output is handled
                // inside CreateMARDoubleRecon.
                if (NeedsMAR(volOutInfo))
                {
                    #region MAR 2-step reconstruction

                    volRecoOutChain = CreateMARDoubleRecon(localprefix, volOutInfo);
                    // A Simplan MAR output goes straight to a SIM writer and skips both
                    // post-processing and the regular storage steps.
                    if (volOutInfo.OutputFormat == VolumeFormat.Simplan)
                    {
                        volRecoOutChain = volRecoOutChain.Append(CreateSIMWriterBlock(localprefix, true, dort, volOutInfo.BaseName));
                    }
                    else
                    {
                        volRecoOutChain = volRecoOutChain.Append(CreatePostProcessingSteps(localprefix, volOutInfo));
                        // The per-output prefix keeps writer and DICOM component names unique.
                        volRecoOutChain = volRecoOutChain.AppendLeafs(CreateStorageSteps(localprefix, volOutInfo), true);
                    }
                    #endregion

                    // The MAR branch carries its own pre-processing, so it joins the inputs that
                    // follow the log corrector directly, not fbpChain.
                    volMergeInputs.Add(volRecoOutChain);
                }
                else
                {
                    if (NeedsCBAR(volOutInfo))
                    {
                        // The CBAR branch reuses the shared RCU parameter and passes logBlock as
                        // the projection input for the forward-projection difference.
                        volRecoOutChain = CreateIFABlock(localprefix, logBlock, volOutInfo.Rotate45, standardparam);
                    }
                    else
                    {
                        // standardparam is one object created before the loop, so slice
                        // definitions added here stay on it for every later output that uses it.
                        if (volOutInfo.SliceDefinitions.Any())
                        {
                            standardparam.SliceModeReconstruction.AddRange(volOutInfo.SliceDefinitions);
                        }
                        // Rotated outputs place the alignment block between the shared
                        // pre-processing and the RCU.
                        if (volOutInfo.Rotate45)
                        {
                            var align = CreateAlignmentBlock(localprefix);
                            volRecoOutChain = CreateRCUBlock(localprefix, standardparam);
                            volRecoOutChain = volRecoOutChain.Prepend(align);
                        }
                        else
                        {
                            volRecoOutChain = CreateRCUBlock(localprefix, standardparam);
                        }
                    }

                    // Unlike the MAR path, a non-MAR Simplan output still receives the storage
                    // steps; only post-processing is skipped.
                    if (volOutInfo.OutputFormat != VolumeFormat.Simplan)
                    {
                        volRecoOutChain = volRecoOutChain.Append(CreatePostProcessingSteps(localprefix, volOutInfo));
                    }

                    volRecoOutChain = volRecoOutChain.AppendLeafs(CreateStorageSteps(localprefix, volOutInfo), true);

                    volFirstBlocks.Add(volRecoOutChain);
                }
                ++volumeOutput;
            }

            // When no non-MAR outputs exist, fbpChain is never added, so the shared pre-processing
            // is left out of the result.
            if (volFirstBlocks.Any())
            {
                if (volFirstBlocks.Count > 1)
                {
                    // If every branch is a leaf, the branches are attached as leaves. Otherwise a
                    // NoOp block is passed to DiamondAppend as the joining block.
                    if (volFirstBlocks.Count(block => !block.IsLeaf) == 0)
                    {
                        fbpChain = fbpChain.AppendLeafs(volFirstBlocks, true);
                    }
                    else
                    {
                        fbpChain = fbpChain.DiamondAppend(ConfigCreatorCommon.CreateNoOpBlock(),false, volFirstBlocks);
                    }
                    volMergeInputs.Add(fbpChain);
                }
                else
                {
                    fbpChain = fbpChain.Append(volFirstBlocks[0]);
                    volMergeInputs.Add(fbpChain);
                }
            }

            // The same leaf-or-NoOp rule is applied again at the top level, with the log corrector
            // as the start.
            if (volMergeInputs.Count(block => !block.IsLeaf) == 0)
            {
                return logBlock.AppendLeafs(volMergeInputs, true);
            }
            return logBlock.DiamondAppend(ConfigCreatorCommon.CreateNoOpBlock(), false, volMergeInputs);
        }

        /// <summary>
        /// Returns null when no post-processing applies, which happens for programs other than
        /// Unknown and ConeBeamLowDose, and for Simplan output.
        /// </summary>
        private IChainBlock CreatePostProcessingSteps(string prefix, VolumeInformation? volOutInfo)
        {
            IChainBlock postProcChain = null;

            // The fallback description is only used when no output was supplied, and only that
            // fallback is then resolved through ResolveDefaultVolumeOutput.
            var volumeOutput = volOutInfo ?? new VolumeInformation
            {
                ArtefactReductionMode = new List<ArtefactReductionMode>{ArtefactReductionMode.Default},
                OutputFormat = VolumeFormat.Default,
                Rotate45 = false,
                SliceDefinitions = new List<SliceDefinition>(),
                BaseName = string.Empty,
            };

            if (!volOutInfo.HasValue)
            {
                volumeOutput = ResolveDefaultVolumeOutput(volumeOutput, RecordingBegin);
            }

            if (ProgramType == ProgramType.Unknown || ProgramType == ProgramType.ConeBeamLowDose)
            {
                if (volumeOutput.OutputFormat != VolumeFormat.Simplan)
                {
                    // Slice output gets only a normalizing LUT. Full volumes get, in this order, a
                    // bilateral filter, a LUT, an optional cropper and a material information
                    // appender.
                    if (volumeOutput.SliceDefinitions.Any())
                    {
                        postProcChain = ConfigCreatorCommon.CreateNormalizingLUT(prefix, volumeOutput.OutputFormat, false, false);
                    }
                    else
                    {

                        var bilparam = new BilateralPostFilterParameter(_chainsettings.Resolution, _chainsettings.VolArea, _chainsettings.BinningMode, SystemOptions.GPUReconEnabled);
                        postProcChain = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<BilateralPostFilterParameter, BilateralPostFilter>(prefix + "bilateralFilter", bilparam), false);

                        LUTFilterParameter lutparam;
                        // BitDepth_12 selects the 12-bit LUT parameters; any other format reaching
                        // this point uses the 16-bit ones.
                        if (volumeOutput.OutputFormat == VolumeFormat.BitDepth_12)
                        {
                            lutparam = LUTFilterParameter.Create3D12BitParameter(_chainsettings.Resolution, _chainsettings.VolArea);
                        }
                        else
                        {
                            lutparam = LUTFilterParameter.Create3D16BitParameter(_chainsettings.Resolution, _chainsettings.VolArea);
                        }

                        var lutPostFilter = ConfigCreatorCommon.CreateComponentConfig<LUTFilterParameter, LUTPostfilter>(prefix + "lutPostFilter", lutparam);
                        postProcChain = postProcChain.Append(lutPostFilter, false);

                        if (_chainsettings.CropMode != VolumeCropMode.CROP_NONE && !volumeOutput.SliceDefinitions.Any())
                        {
                            var cropparam = new VolumeCropPostFilterParameter(_chainsettings.CropMode);
                            var cropComponent = ConfigCreatorCommon.CreateComponentConfig<VolumeCropPostFilterParameter, VolumeCropPostFilter>(prefix + "volumeCropper", cropparam);
                            postProcChain = postProcChain.Append(cropComponent, false);
                        }

                        var pmatInfoAppenderParam = new MaterialInformationAppenderParameter(_chainsettings.Resolution, _chainsettings.VolArea, RecordingBegin.Device.SensorType);
                        var pmatInfoAppender = ConfigCreatorCommon.CreateComponentConfig<MaterialInformationAppenderParameter, MaterialInformationAppender>(prefix + "materialInformationAppender", pmatInfoAppenderParam);
                        postProcChain = postProcChain.Append(pmatInfoAppender, false);
                    }

                }
            }

            return postProcChain;
        }

        /// <summary>
        /// Sinks depend on program type: none for Blemish, Sided and CTDataAcq, a metadata sink for
        /// Adjust, metadata plus a gated calibration file sink for Geometry, and volume writers for
        /// everything else.
        /// </summary>
        private IList<IChainBlock> CreateStorageSteps(string prefix, VolumeInformation? volOutInfo)
        {
            var storageSteps = new List<IChainBlock>();

            switch (ProgramType)
            {
                case ProgramType.Blemish:
                case ProgramType.Sided:
                case ProgramType.CTDataAcq:
                    break;
                case ProgramType.Adjust:
                    storageSteps.Add(ConfigCreatorCommon.CreateMetaDataSink(prefix, DataObjectResultType.METADATA_ONLY));
                    break;
                case ProgramType.Geometry:
                    #region “GEO SENSOR AND DIAPHRAGM CHAIN”
                    storageSteps.Add(ConfigCreatorCommon.CreateMetaDataSink(prefix, DataObjectResultType.METADATA_ONLY));
                    // The calibration file sink is appended behind a Gate of type PMATSTORAGE_GATE
                    // rather than attached directly.
                    var pmatgateparam = new GateParameter(GateParameter.GateType.PMATSTORAGE_GATE);
                    var pmatgate = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<GateParameter, Gate>(prefix + "pmatGate", pmatgateparam), false);
                    storageSteps.Add(pmatgate.Append(ConfigCreatorCommon.CreateCalibrationFileDataSink(prefix, CALIB_MAIN_TYPE.CALIB_PANORAMIC_IMG2D, CALIB_SUB_TYPE.CALIB_DEVICE_MODEL_GUESSED)));
                    break;
                #endregion
                // Without an output description these defaults stay in effect: physical volume
                // type, empty base name and no slices.
                default:
                    var dort = DataObjectResultType.REC_VOLUME_PHYSICAL;
                    var baseName = string.Empty;
                    var hasslicedefinition = false;
                    if (volOutInfo.HasValue)
                    {
                        var volumeOutput = volOutInfo.GetValueOrDefault();
                        dort = volumeOutput.Rotate45 ? DataObjectResultType.VOLUME_ROTATE : DataObjectResultType.REC_VOLUME_PHYSICAL;
                        baseName = volumeOutput.BaseName;
                        hasslicedefinition = volumeOutput.SliceDefinitions.Any();
                    }

                    // Slice outputs are written as a TIFF folder, whole volumes by a SIM writer.
                    // The writer name adds Final to the prefix, so prefix B1 gives
                    // B1FinalVolumeWriter, and final=true lets legacy projection mode apply.
                    if (hasslicedefinition)
                    {
                        var tiffWriter = ConfigCreatorCommon.CreateTiffWriterBlock(prefix, DataObjectResultType.OBJECT_FILE_TIFF_FOLDER, baseName);
                        storageSteps.Add(tiffWriter);
                    }
                    else
                    {
                        var simOut = CreateSIMWriterBlock(prefix + "Final", true, dort, baseName);
                        storageSteps.Add(simOut);
                    }

                    // output of DICOM supported?
                    if (volOutInfo.HasValue && volOutInfo.Value.CreateDICOM != DicomMode.Off && volOutInfo.Value.CreateDICOM != DicomMode.Both)
                    {
                        // The DICOM sink is added as a leaf block, and its volume name is the
                        // prefix followed by Volume.
                        var dicomParam = new DICOMDataSinkParameter(prefix + "Volume", ImageStorageMode.MULTIFRAME);
                        var dicomOut = ConfigCreatorCommon.CreateComponentConfig<DICOMDataSinkParameter, DICOMDataSink>(prefix + "dcmOut", dicomParam);
                        storageSteps.Add(new ChainBlock(dicomOut, true));
                    }

                    break;
            }

            return storageSteps;
        }

        /// <summary>
        /// Every setting comes from the recording begin and system options alone. Example: a 17x13
        /// area with GPU reconstruction enabled gives GPU_AMP, JOSEPH_OPENCL, PostWeight and
        /// ShiftedDetector true, and ShortScan false.
        /// </summary>
        private ChainSettings3D ConsolidateParameter()
        {
            // A struct local must have every field assigned before it can be returned, which is
            // why all ten fields are set below.
            ChainSettings3D config;
            config.VolArea = RecordingBegin.Position.VolumeArea;
            config.Resolution = RecordingBegin.Image.ResolutionMode;
            config.BinningMode = RecordingBegin.Image.PixelBinning;
            config.RcuType = SystemOptions.GPUReconEnabled ? FBPRCUType.GPU_AMP : FBPRCUType.CPU_FAST;
            config.PostWeight = RecordingBegin.Position.VolumeArea == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_17X13;
            config.ShortScan =  (RecordingBegin.Position.VolumeArea != P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_17X13);
            config.ShiftedDetector = RecordingBegin.Position.VolumeArea == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_17X13;
            config.ForwardProjectorType = SystemOptions.GPUReconEnabled ? ForwardProjectorType.JOSEPH_OPENCL : ForwardProjectorType.JOSEPH_CPU;
            config.CropMode = VolumeCropMode.CROP_NONE;
            config.WithSuperDetruncation = false;
            return config;
        }

        /// <summary>
        /// An explicit MAR always wins. Default means MAR only for Unknown programs, so
        /// ConeBeamLowDose with a Default mode gets no MAR.
        /// </summary>
        private bool NeedsMAR(VolumeInformation volInfo)
        {
            if (volInfo.ArtefactReductionMode.Contains(ArtefactReductionMode.MAR))
            {
                return true;
            }
            if (volInfo.ArtefactReductionMode.Contains(ArtefactReductionMode.Default))
            {
                if (ProgramType == ProgramType.Unknown)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// An explicit CBAR always wins. Default means CBAR only for the two cone-beam program
        /// types when the volume area is 17x13.
        /// </summary>
        private bool NeedsCBAR(VolumeInformation volInfo)
        {
            if (volInfo.ArtefactReductionMode.Contains(ArtefactReductionMode.CBAR))
            {
                return true;
            }
            if (volInfo.ArtefactReductionMode.Contains(ArtefactReductionMode.Default))
            {
                if ((ProgramType == ProgramType.Unknown || ProgramType == ProgramType.ConeBeamLowDose) &&
                    (RecordingBegin.Position.VolumeArea == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_17X13))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Selects the weighting before the filter: the short-scan default for areas other than
        /// 17x13, and a single WEIGHT_COSB weight for 17x13.
        /// </summary>
        private IChainBlock CreateWeightingCorrectorBlock(string nameprefix)
        {
            var param = _chainsettings.ShortScan
                ? WeightingCorrectorParameter.CreateShortScanDefault()
                : WeightingCorrectorParameter.CreateSingleWeight(Plugins.WeightingCorrector.ConeBeamWeightingMode.WEIGHT_COSB);

            if (_chainsettings.ShiftedDetector && !_chainsettings.PostWeight)
            {
                param = WeightingCorrectorParameter.CreateShiftedDetectorPreWeight();
            }

            return new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<WeightingCorrectorParameter, WeightingCorrector>(nameprefix + "Weighting", param), false);
        }

        /// <summary>
        /// Chains detruncation, optional rectification, weighting, filter and optional
        /// post-weighting in that order. The RCU parameter is handed back through rcuParameter so
        /// callers can insert blocks such as alignment before building the RCU block itself.
        /// </summary>
        private IChainBlock CreateRCUPreProBlock(string nameprefix, bool forMAR, bool forDiff, out FBPRCUParameter rcuParameter)
        {
            IChainBlock fbpChain;
            // The detruncation flag is the inverse of forMAR.
            var detrunparam = new DetruncationParameter(_chainsettings.VolArea, !forMAR);
            fbpChain = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<DetruncationParameter, Detruncation>(nameprefix + "Detruncation", detrunparam), false);
            if (_chainsettings.RcuType == FBPRCUType.CPU_FAST)
            {
                var rectparam = new RectificationParameter();
                var rectbufferpart = ConfigCreatorCommon.CreateComponentConfig<RectificationParameter, Rectification>(nameprefix + "Rectification", rectparam);
                fbpChain = fbpChain.Append(new ChainBlock(rectbufferpart, false));
            }

            fbpChain = fbpChain.Append(CreateWeightingCorrectorBlock(nameprefix));

            // The RCU parameter is created before the filter because the filter parameters need
            // its VoxelSizeX.
            rcuParameter = new FBPRCUParameter(_chainsettings.RcuType, _chainsettings.VolArea, _chainsettings.Resolution, RecordingBegin.Position.JawRegion, forMAR);

            var filterparameter = new FilterCorrectorParameter(_chainsettings.Resolution, _chainsettings.VolArea, _chainsettings.BinningMode, rcuParameter.VoxelSizeX);
            var filterComponent = ConfigCreatorCommon.CreateComponentConfig<FilterCorrectorParameter, FilterCorrector>(nameprefix + "Filter", filterparameter);
            fbpChain = fbpChain.Append(new ChainBlock(filterComponent, false));

            // Post-weighting for the shifted detector comes after the filter and, with the
            // consolidated settings, applies to the 17x13 area.
            if (_chainsettings.ShiftedDetector && _chainsettings.PostWeight)
            {
                var param = WeightingCorrectorParameter.CreateSingleWeight(Plugins.WeightingCorrector.ConeBeamWeightingMode.WEIGHT_SHIFTED_DETECTOR);
                var rcuPart = ConfigCreatorCommon.CreateComponentConfig<WeightingCorrectorParameter, WeightingCorrector>(nameprefix + "PostWeighting", param);
                fbpChain = fbpChain.Append(new ChainBlock(rcuPart, false));
            }
            return fbpChain;
        }

        /// <summary>
        /// Wraps the RCU component in a non-leaf block named with the prefix plus RCU.
        /// </summary>
        private IChainBlock CreateRCUBlock(string nameprefix, FBPRCUParameter rcuParameter)
        {
            var closure = ConfigCreatorCommon.CreateComponentConfig<FBPRCUParameter, FBPRCU>(nameprefix + "RCU", rcuParameter);
            return new ChainBlock(closure, false);
        }

        /// <summary>
        /// A complete reconstruction: pre-processing, optional alignment, then the RCU, all under
        /// one prefix. With prefix Mar, for example, the names are MarDetruncation and MarRCU.
        /// </summary>
        private IChainBlock CreateFullRCUBlock(string nameprefix, bool forMAR, bool forDiff, bool aligned)
        {
            IChainBlock preProBlock;
            FBPRCUParameter rcuPartParam;
            preProBlock = CreateRCUPreProBlock(nameprefix, forMAR, forDiff, out rcuPartParam);

            if (aligned)
            {
                IChainBlock alignBlock = aligned ? CreateAlignmentBlock(nameprefix) : null;
                preProBlock = preProBlock.Append(alignBlock);
            }

            IChainBlock rcuBlock = CreateRCUBlock(nameprefix, rcuPartParam);
            return preProBlock.Append(rcuBlock);
        }

        /// <summary>
        /// Two-pass metal artefact reduction. A reconstruction built with forMAR set feeds metal
        /// detection, while the standard reconstruction (or the CBAR branch) and a voxel mask gate
        /// are joined at MetalReinsert.
        /// </summary>
        private IChainBlock CreateMARDoubleRecon(string nameprefix, VolumeInformation volInfo)
        {
            var blockStart = ConfigCreatorCommon.CreateNoOpBlock();

            #region First RCU
            var marRcu = CreateFullRCUBlock(nameprefix + "Mar", true, false, volInfo.Rotate45);
            // The HR1 check compares the resolution and the enum member as integers.
            var mardetclosure = new DetectionAndCorrectionParameter((int)_chainsettings.Resolution == (int)P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_HR1, _chainsettings.VolArea);
            var mardetection = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<DetectionAndCorrectionParameter, DetectionAndCorrection>(nameprefix + "MarDetection", mardetclosure), false);

            // The standard branch starts behind a projection gate, which also serves as the
            // projection input for CBAR.
            var projGateParam = new GateParameter(GateParameter.GateType.PROJECTION_GATE);
            var projGate = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<GateParameter, Gate>(nameprefix + "ProjectionGate", projGateParam), false);

            IChainBlock stdrcuPart;
            // With CBAR, the standard branch becomes the forward-projection difference chain
            // instead of a plain reconstruction.
            if (NeedsCBAR(volInfo))
            {
                stdrcuPart = projGate.Append(CreateFullIFABlock(nameprefix, projGate, volInfo.Rotate45));
            }
            else
            {
                stdrcuPart = projGate.Append(CreateFullRCUBlock(nameprefix + "Std", false, false, volInfo.Rotate45));
            }
            #endregion

            // MetalReinsert is configured with no parameter object.
            var mergePart = new ChainBlock(new ComponentConfig(nameprefix + "MetalReinsert", null, typeof(MetalReinsert)), false);

            var maskGateParam = new GateParameter(GateParameter.GateType.VOXELMASK_GATE);
            var maskGate = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<GateParameter, Gate>(nameprefix + "MaskGate", maskGateParam), false);

            // The first DiamondAppend takes mardetection as the joining block with the MAR
            // reconstruction as its branch. The second takes mergePart as the joining block with
            // the standard branch and the mask gate as branches.
            return blockStart.DiamondAppend(mardetection, true, new IChainBlock[] { marRcu }).DiamondAppend(mergePart, false, new IChainBlock[] { stdrcuPart, maskGate });
        }

        /// <summary>
        /// A CBAR branch with its own pre-processing, used inside the MAR chain. projectionInput
        /// feeds both the forward projector and the projection difference.
        /// </summary>
        private IChainBlock CreateFullIFABlock(string namePrefix, IChainBlock projectionInput, bool aligned)
        {
            IChainBlock fwdProjBlock;
            var volBlenderParam = new VolumeBlenderParameter();
            var volBlender = ConfigCreatorCommon.CreateComponentConfig<VolumeBlenderParameter, VolumeBlender>(namePrefix + "volBlender", volBlenderParam);
            var volBlenderBlock = new ChainBlock(volBlender, false);

            if (aligned)
            {
                FBPRCUParameter rcuParameter;
                var rcuPreProChain = CreateRCUPreProBlock( namePrefix, false, false, out rcuParameter);
                IChainBlock volAlignChain = aligned ? CreateAlignmentBlock(namePrefix) : null;
                rcuPreProChain = rcuPreProChain.Append(volAlignChain);

                IChainBlock fas1RcuPart = CreateRCUBlock(namePrefix, rcuParameter);
                // The RCU output is also linked straight to the volume blender, in addition to the
                // blocks combined below.
                fas1RcuPart.OutgoingComponent.AddSuccessor(volBlender);

                var cutdownParams = new ImageFilterCorrectorParameter();
                cutdownParams.Operation.Add(new ImageFilter(FilterOperation.ORIGINALSIZE));

                var cutdownFilter = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<ImageFilterCorrectorParameter, ImageFilterCorrector>("imageFilterCorrectorCutToOrigSize", cutdownParams), false);
                fwdProjBlock = CreateFwdPrjDiffRCUBlock(namePrefix, projectionInput, projectionInput, true);
                // The DiamondMerge result is continued by the volume blender block.
                return fas1RcuPart.DiamondMerge(rcuPreProChain, fwdProjBlock, new IChainBlock[] { cutdownFilter }).Append(volBlenderBlock);
            }

            // Without alignment, a full reconstruction is built and the blender is the joining
            // block, with the forward-projection difference as its branch.
            IChainBlock fas1RcuFullPart = CreateFullRCUBlock(namePrefix, false, false, false);
            fwdProjBlock = CreateFwdPrjDiffRCUBlock(namePrefix, projectionInput, projectionInput, false);

            return fas1RcuFullPart.DiamondAppend(volBlenderBlock, true, new[] { fwdProjBlock });

        }

        /// <summary>
        /// Works like CreateFullIFABlock but takes the caller's RCU parameter and builds only the
        /// RCU, leaving pre-processing to the caller.
        /// </summary>
        private IChainBlock CreateIFABlock(string namePrefix, IChainBlock projectionInput, bool aligned, FBPRCUParameter rcuParameter)
        {
            IChainBlock fwdProjBlock;
            var volBlenderParam = new VolumeBlenderParameter();
            var volBlender = ConfigCreatorCommon.CreateComponentConfig<VolumeBlenderParameter, VolumeBlender>(namePrefix + "volBlender", volBlenderParam);
            var volBlenderBlock = new ChainBlock(volBlender, false);

            if (aligned)
            {
                IChainBlock volAlignChain = CreateAlignmentBlock(namePrefix);

                IChainBlock fas1RcuPart = CreateRCUBlock(namePrefix, rcuParameter);
                fas1RcuPart.OutgoingComponent.AddSuccessor(volBlender);

                var cutdownParams = new ImageFilterCorrectorParameter();
                cutdownParams.Operation.Add(new ImageFilter(FilterOperation.ORIGINALSIZE));

                var cutdownFilter = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<ImageFilterCorrectorParameter, ImageFilterCorrector>("imageFilterCorrectorCutToOrigSize", cutdownParams), false);
                // In the aligned case the forward projector's extra input is a fresh NoOp block,
                // while projectionInput still feeds the difference.
                fwdProjBlock = CreateFwdPrjDiffRCUBlock(namePrefix, ConfigCreatorCommon.CreateNoOpBlock(), projectionInput, true);
                return fas1RcuPart.DiamondMerge(volAlignChain, fwdProjBlock, new IChainBlock[] { cutdownFilter }).Append(volBlenderBlock);
            }

            IChainBlock fas1RcuFullPart = CreateRCUBlock(namePrefix, rcuParameter);
            fwdProjBlock = CreateFwdPrjDiffRCUBlock(namePrefix, projectionInput, projectionInput, false);

            return fas1RcuFullPart.DiamondAppend(volBlenderBlock, true, new[] { fwdProjBlock });

        }

        /// <summary>
        /// Builds a forward projection, a projection difference, a second full reconstruction
        /// prefixed Diff, and a Gaussian low-pass. For example, prefix B1 gives B1FwdProjection,
        /// B1ProjectionDiff, B1DiffRCU and B1DiffLowPass.
        /// </summary>
        private IChainBlock CreateFwdPrjDiffRCUBlock(string namePrefix, IChainBlock fwdProjectorInput, IChainBlock projectionDiffInput, bool metaDataByFwdProjImage)
        {
            var fwdProjectorParami = new ForwardProjectorParameter(_chainsettings.ForwardProjectorType);
            var fwdProjectorPart = ConfigCreatorCommon.CreateComponentConfig<ForwardProjectorParameter, ForwardProjector>(namePrefix + "FwdProjection", fwdProjectorParami);
            var fwdProjector = new ChainBlock(fwdProjectorPart, false);

            var imageBlenderParam = new ImageBlenderParameter(metaDataByFwdProjImage);
            var imageBlenderPart = ConfigCreatorCommon.CreateComponentConfig<ImageBlenderParameter, ImageBlender>(namePrefix + "ProjectionDiff", imageBlenderParam);
            var imageBlender = new ChainBlock(imageBlenderPart, false);

            // Extra inputs are linked by adding successors to the inputs' outgoing components; a
            // null input is skipped by the null-conditional operator.
            projectionDiffInput?.OutgoingComponent.AddSuccessor(imageBlenderPart);
            fwdProjectorInput?.OutgoingComponent.AddSuccessor(fwdProjectorPart);

            IChainBlock diffProjAndRcu = fwdProjector.Append(imageBlender).Append(CreateFullRCUBlock(namePrefix + "Diff", false, true, false));

            var diffLowPassParam = new GaussianHighLowPassPostFilterParameter();
            var diffLowPass = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<GaussianHighLowPassPostFilterParameter, GaussianHighLowPassPostFilter>(namePrefix + "DiffLowPass", diffLowPassParam), false);
            return diffProjAndRcu.Append(diffLowPass);
        }

        /// <summary>
        /// A null baseName selects the constructor without a base name. Callers in this class pass
        /// string.Empty or a configured name, which selects the other constructor.
        /// </summary>
        private IChainBlock CreateSIMWriterBlock(string namePrefix, bool final, DataObjectResultType dort, string baseName = null)
        {
            var param = (baseName == null) ?
                new SIMWriterDataSinkParameter(1024, dort, ImageStorageMode.MULTIFRAME) :
                new SIMWriterDataSinkParameter(1024, baseName, dort, ImageStorageMode.MULTIFRAME);

            // Legacy projection mode is set only for final writers of 8x8 volumes at standard
            // resolution.
            if (final && _chainsettings.VolArea == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_8X8 && _chainsettings.Resolution == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_STD)
            {
                param.LegacyProjectionMode = true;
            }
            var component = ConfigCreatorCommon.CreateComponentConfig<SIMWriterDataSinkParameter, SIMWriterDataSink>(namePrefix + "VolumeWriter", param);
            return new ChainBlock(component, true);
        }

        /// <summary>
        /// An alignment optimizer followed by a projection gate. A side branch with an inverted
        /// projection gate combines the aligned slices and writes them as TIFF.
        /// </summary>
        private IChainBlock CreateAlignmentBlock(string namePrefix)
        {
            var alignRcuParam = new AlignmentOptimizerParameter(_chainsettings.VolArea);
            var alignRcuComp = ConfigCreatorCommon.CreateComponentConfig<AlignmentOptimizerParameter, AlignmentOptimizer>(namePrefix + "AlignmentOptimizer", alignRcuParam);
            var alignRcu = new ChainBlock(alignRcuComp, false);

            var imageAlignGateParam = new GateParameter(GateParameter.GateType.PROJECTION_GATE) { Inverted = true };
            IChainBlock imageAlignGateChain = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<GateParameter, Gate>(namePrefix + "AlignedSliceGate", imageAlignGateParam), false);

            var imageCombineAlignParams = new ImageCombineParameter
            {
                NoCombine = 100,
                PixelSizeX = 0,
                PixelSizeY = 0,
                ServiceDynamicPixelSize = true
            };
            var imageCombineAlignChain = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<ImageCombineParameter, ImageCombine>(namePrefix + "AlignedSliceCombine", imageCombineAlignParams), false);
            imageAlignGateChain = imageAlignGateChain.Append(imageCombineAlignChain);

            var alignTiffWriterChain = ConfigCreatorCommon.CreateTiffWriterBlock("AlignedSliceTiffWriter", DataObjectResultType.UNKNOWN);
            imageAlignGateChain = imageAlignGateChain.Append(alignTiffWriterChain);

            var projGate = new GateParameter(GateParameter.GateType.PROJECTION_GATE);
            IChainBlock projGateChain = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<GateParameter, Gate>(namePrefix + "AlignedProjectionGate", projGate), false);

            return alignRcu.AppendLeafs(new[] { imageAlignGateChain }, false).Append(projGateChain);
        }

        /// <summary>
        /// Area names used in the chain name; an unknown area gives an empty string.
        /// </summary>
        private string GetVolAreaString(P2K_EO_FCTID_TYPE volArea)
        {
            switch (volArea)
            {
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_5X5: return "5x5";
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_8X8: return "8x8";
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_11X10: return "11x10";
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_17X13: return "17x13";
                default:
                    return "";
            }
        }

        /// <summary>
        /// VolumeInformation is a struct, so result is a copy, but the lists inside it are shared
        /// with input. Clearing or adding to ArtefactReductionMode, or to a non-null
        /// SliceDefinitions, therefore also changes the caller's lists, while input keeps its
        /// original OutputFormat.
        /// </summary>
        public static VolumeInformation ResolveDefaultVolumeOutput(VolumeInformation input, RecordingBeginV2 recordingBegin)
        {
            VolumeInformation result = input;
            // A null slice list is replaced on the copy so the Any calls below cannot fail.
            if (result.SliceDefinitions == null)
            {
                result.SliceDefinitions = new List<SliceDefinition>();
            }
            var effectiveFct = MiscStaticTools.IsGeneric(recordingBegin.Image.ProgramNr) ? recordingBegin.Image.PreselProgramNr : recordingBegin.Image.ProgramNr;

            var geoOrSensorDiaphFunctions = new[] { P2K_EO_FCTID_TYPE.P2K_EO_FCTID_Calib_PanoGeoAndAutoFocus, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_Vol_PanoGeo };
            var rotAdjustFunctions = new[] { P2K_EO_FCTID_TYPE.P2K_EO_FCTID_Vol_SensorDiaphRotAdjust, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_Vol_PanoGeoAndAutoFocus };
            var geoOnlyFunctions = new[] { P2K_EO_FCTID_TYPE.P2K_EO_FCTID_Vol_PanoGeo, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_Vol_PanoGeoAndAutoFocus };

            // A Default format becomes Simplan for the two pano geometry functions and 12 bit for
            // all others.
            if (result.OutputFormat == VolumeFormat.Default)
            {
                if (geoOrSensorDiaphFunctions.Contains(effectiveFct))
                {
                    result.OutputFormat = VolumeFormat.Simplan;
                }
                else
                {
                    result.OutputFormat = VolumeFormat.BitDepth_12;
                }
            }

            // A Default artefact mode is expanded: MAR unless a geometry or rotation adjust
            // function is running, CBAR for the 17x13 area, and Off if neither applies. Example:
            // an ordinary program at 17x13 gets MAR and CBAR, while Vol_PanoGeo at 8x8 gets Off.
            if (result.ArtefactReductionMode.Contains(ArtefactReductionMode.Default))
            {
                result.ArtefactReductionMode.Clear();
                if (!geoOrSensorDiaphFunctions.Contains(effectiveFct) && !rotAdjustFunctions.Contains(effectiveFct))
                {
                    result.ArtefactReductionMode.Add(ArtefactReductionMode.MAR);
                }
                if (recordingBegin.Position.VolumeArea == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_17X13)
                {
                    result.ArtefactReductionMode.Add(ArtefactReductionMode.CBAR);
                }
                if (!result.ArtefactReductionMode.Any())
                {
                    result.ArtefactReductionMode.Add(ArtefactReductionMode.Off);
                }
            }

            // Geometry-only functions without slices get one sagittal slice at half the X volume
            // size. That size comes from an FBPRCUParameter built for GPU_AMP.
            if (geoOnlyFunctions.Contains(effectiveFct) && !result.SliceDefinitions.Any())
            {
                var rcuParam = new FBPRCUParameter(FBPRCUType.GPU_AMP, recordingBegin.Position.VolumeArea, recordingBegin.Image.ResolutionMode, recordingBegin.Position.JawRegion, false);
                result.SliceDefinitions.Add(new SliceDefinition {SliceNumber = rcuParam.VolSizeX / 2, SliceOrientation = VolumeSliceOrientation.Sagittal});
            }

            // Any slice output switches artefact reduction to Off. The format check reads input,
            // which still holds the caller's value, so a Default format becomes ReconImageOnly
            // even after being changed above. For Vol_PanoGeo the format goes first to Simplan,
            // then to ReconImageOnly.
            if (result.SliceDefinitions.Any())
            {
                if (input.OutputFormat == VolumeFormat.Default)
                {
                    result.OutputFormat = VolumeFormat.ReconImageOnly;
                }
                result.ArtefactReductionMode.Clear();
                result.ArtefactReductionMode.Add(ArtefactReductionMode.Off);
            }

            // Rotated outputs without a base name are named Rotate.
            if (string.IsNullOrEmpty(result.BaseName) && result.Rotate45)
            {
                result.BaseName = "Rotate";
            }

            return result;
        }

        /// <summary>
        /// Resolves every configured output in order; when none are configured, it creates
        /// defaults. For example, ConeBeamLowDose with Vol_SensorDiaphRotAdjust yields a rotated
        /// output named Rotate followed by an unrotated one.
        /// </summary>
        public static List<VolumeInformation> ResolveDefaultVolumeOutput(DataProcessingConfiguration dpconfig, RecordingBeginV2 recordingBegin)
        {
            var localFct = ConfigCreatorCommon.IdentifyProgram(recordingBegin.Image);

            var volumeOutput = new List<VolumeInformation>();

            if (dpconfig.VolumeOutput.Any())
            {
                for (int i = 0; i < dpconfig.VolumeOutput.Count; ++i)
                {
                    volumeOutput.Add(ResolveDefaultVolumeOutput(dpconfig.VolumeOutput[i], recordingBegin));
                }
            }
            else
            {
                if (localFct == ProgramType.ConeBeamLowDose)
                {
                    var effectiveFct = MiscStaticTools.IsGeneric(recordingBegin.Image.ProgramNr) ? recordingBegin.Image.PreselProgramNr : recordingBegin.Image.ProgramNr;
                    var lowDoseRotTypes = new[] {P2K_EO_FCTID_TYPE.P2K_EO_FCTID_Vol_SensorDiaphRotAdjust, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_Vol_PanoGeoAndAutoFocus};
                    if (lowDoseRotTypes.Contains(effectiveFct))
                    {
                        var roVolOutput = new VolumeInformation
                        {
                            OutputFormat = VolumeFormat.Default,
                            ArtefactReductionMode = new List<ArtefactReductionMode> {ArtefactReductionMode.Default},
                            Rotate45 = true,
                            BaseName = "Rotate",
                        };
                        volumeOutput.Add(ResolveDefaultVolumeOutput(roVolOutput, recordingBegin));
                    }
                }

                // The unrotated default output is always added when no outputs are configured,
                // after any rotated one.
                var volOutput = new VolumeInformation
                {
                    OutputFormat = VolumeFormat.Default,
                    ArtefactReductionMode = new List<ArtefactReductionMode> { ArtefactReductionMode.Default},
                    Rotate45 = false,
                };
                volumeOutput.Add(ResolveDefaultVolumeOutput(volOutput, recordingBegin));
            }

            return volumeOutput;
        }
    }
}
