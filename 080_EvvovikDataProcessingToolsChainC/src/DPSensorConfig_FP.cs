/*
 * Builds the flat-panel sensor's processing chain configuration from a recording-begin record, a
 * processing configuration and system options. The constructor resolves the effective program
 * number, using the preselected one when the actual one is generic, and fixes MainType to 3D for
 * volume recordings or 3D programs and to 2D flat panel otherwise; the builders below read that
 * MainType. CreateImageStorageSteps yields independent sink branches, CreateReorderSteps yields
 * the single reorder component, and CreateProcessingSteps picks the main chain by program type.
 * Private helpers each wrap one plugin's parameter in a non-leaf ChainBlock named by a prefix plus
 * a fixed suffix, and CreateCorrectionBlock strings them together in correction order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;
using Evvovik.DataProcessing.Plugins.ImageFilterCorrector;
using Evvovik.DataProcessing.Plugins.LUTFilter;
using Evvovik.DataProcessing.Plugins.TrackDataAppender;
using Evvovik.DataProcessing.Plugins.DarkCurrentCorrector;
using Evvovik.DataProcessing.Plugins.ShadingCorrector;
using Evvovik.DataProcessing.Plugins.BlemishCorrector;
using Evvovik.DataProcessing.Plugins.BlemishExtractor;
using Evvovik.DataProcessing.Plugins.DiaphragmCorrector;
using Evvovik.DataProcessing.Plugins.DICOMDataSink;
using Evvovik.DataProcessing.Plugins.CalibrationFileDataSink;
using Evvovik.DataProcessing.Plugins.ImageContainerDataSink;
using Evvovik.DataProcessing.Plugins.SIMWriterDataSink;
using Evvovik.DataProcessing.Plugins.ShadingExtractor;
using Evvovik.DataProcessing.Plugins.TiffWriterDataSink;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.FlatPanelReorderComponent;
using Evvovik.DataProcessing.Plugins.MetaDataSink;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Plugins.RippleReductionFilter;
using Evvovik.DataProcessing.Base.Definitions;

namespace Evvovik.DataProcessing.Tools.ChainConfigCreator
{
    public partial class DPSensorConfig_FP : IDPSensorConfig
    {
        /// <summary>
        /// Stores the three inputs and derives MainType once. All four properties are get-only, so
        /// the 2D/3D decision made here holds for every later chain-building call on this instance.
        /// </summary>
        public DPSensorConfig_FP(RecordingBeginV2 recordingBegin, DataProcessingConfiguration dpconfig, SystemOptions systemOptions)
        {
            DpConfig = dpconfig;
            RecordingBegin = recordingBegin;
            SystemOptions = systemOptions;
            // A generic ProgramNr is replaced by PreselProgramNr. The builder methods repeat this
            // same selection, so they all classify the same program.
            P2K_EO_FCTID_TYPE programNrOrPresel = recordingBegin.Image.ProgramNr.IsGeneric() ? recordingBegin.Image.PreselProgramNr : recordingBegin.Image.ProgramNr;
            // 3D Chains are calculated as normal chains not as calibration
            MainType = (((recordingBegin.Image.RecordingKind == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_OP_VOLUME)) || Is3DProgram(programNrOrPresel) ) ? CALIB_MAIN_TYPE.CALIB_3D : CALIB_MAIN_TYPE.CALIB_2D_FP;
        }

        public DataProcessingConfiguration DpConfig { get; }
        public RecordingBeginV2 RecordingBegin { get; }
        public SystemOptions SystemOptions { get; }

        /// <summary>
        /// Calibration main type of current recording: 2D or 3D flat panel.
        /// </summary>
        public CALIB_MAIN_TYPE MainType { get; }

        /// <summary>
        /// Creates the steps to store required calibration and projection images and return the sub block to connect reorder component to.
        /// </summary>
        public IList<IChainBlock> CreateImageStorageSteps()
        {
            // The caller gets a flat list of parallel branches. The list is empty when the program
            // is not a sensor-adjust program and the output mode is not SIM.
            List<IChainBlock> destinations = new List<IChainBlock>();
            ProgramType programType = ConfigCreatorCommon.IdentifyProgram(RecordingBegin.Image);

            //common data for all chains
            P2K_EO_FCTID_TYPE programNrOrPresel = RecordingBegin.Image.ProgramNr.IsGeneric() ? RecordingBegin.Image.PreselProgramNr : RecordingBegin.Image.ProgramNr;
            // Only sensor-adjust programs get per-type storage branches. Program types not listed
            // in the switch, such as Bisection or BiteWing, add nothing here and can only receive
            // the SIM writer below.
            if (IsSensorOnlyAdjust(programNrOrPresel))
            {
                switch (programType)
                {
                    case ProgramType.Diagnostic:
                        //gather calibration data and add sink for it
                        destinations.AddRange(CreateBlemishStorage());
                        break;
                    case ProgramType.Sided:
                        destinations.AddRange(CreateCalibrationStorage());
                        break;
                    case ProgramType.Unknown:
                    case ProgramType.Ceph:
                        // Ceph and unknown programs gate a single X-ray frame for display: index
                        // 72 for the PAN_SCOUTAXIAL_3DDP program, frame 0 for any other.
                        ProjectionInformation projInfoImage = new ProjectionInformation()
                        {
                            FrameType = FrameType.FT_XRAY,
                            Index = (programNrOrPresel == P2K_EO_FCTID_TYPE.EO_FCT_PAN_SCOUTAXIAL_3DDP) ? 72 : 0,
                        };
                        // CreateProjectionGateBlocks gets one ProjectionInformation here, so
                        // blocks[0] is the only gate. The filter corrector and the normalizing LUT
                        // are appended behind it, so only the gated frame reaches the display
                        // output.
                        var blocks = ConfigCreatorCommon.CreateProjectionGateBlocks("display", new[] { projInfoImage });
                        var displayIfc = new ImageFilterCorrectorParameter();
                        var displayIfcBlock = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<ImageFilterCorrectorParameter, ImageFilterCorrector>("DisplayIFC", displayIfc), false);
                        var blockDisplayIfc = blocks[0].Append(displayIfcBlock);
                        blockDisplayIfc = blockDisplayIfc.Append(ConfigCreatorCommon.Create16BitNormalizingLUTWithOutput("display", DataObjectResultType.ObjResTypeImage));
                        destinations.Add(blockDisplayIfc);
                        if (programType == ProgramType.Ceph)
                        {
                            // For Ceph, X-ray frames with indices 0 through 9 pass a second gate
                            // into a TIFF writer tagged as an image result. This becomes a second
                            // branch next to the display branch.
                            var gate1 = ConfigCreatorCommon.CreateTypeIndexGateBlock("GBP", FrameType.FT_XRAY, "0", "1", "2", "3", "4", "5", "6", "7", "8", "9");
                            var tiffWriter = ConfigCreatorCommon.CreateTiffWriterBlock("GBP", DataObjectResultType.ObjResTypeImageResult);
                            destinations.Add(gate1.Append(tiffWriter));
                        }
                        break;
                    case ProgramType.AdjustPan:
                            // ffRect is false only for EO_FCT_PAN_SENSORADJUST and
                            // EO_FCT_PAN_SENSORADJUST_003 and true for any other pan adjust
                            // program. It is passed to the LUT output, which also stores min/max
                            // values.
                            var ffRect = !(programNrOrPresel == P2K_EO_FCTID_TYPE.EO_FCT_PAN_SENSORADJUST || programNrOrPresel == P2K_EO_FCTID_TYPE.EO_FCT_PAN_SENSORADJUST_003);
                            destinations.Add(ConfigCreatorCommon.Create16BitNormalizingLUTWithOutput("", DataObjectResultType.ObjResTypeImage, storeMinMax: true, ffRect));
                        
                        break;
                }
            }

            // This step is independent of the program type: in SIM output mode a
            // corrected-raw-data writer is always added as one more branch.
            if (DpConfig.CorrOutputMode == CorrOutputMode.SIM)
            {
                destinations.Add(ConfigCreatorCommon.CreateSimWriterCorrectedRawData("", 1024));
            }
            return destinations;
        }

        /// <summary>
        /// Creates the processing steps by using the given parameter as the data source for processing.
        /// </summary>
        public IChainBlock CreateProcessingSteps()
        {
            // Calibration programs (Sided) get the extraction chain and Diagnostic programs only
            // the track data block. AdjustPan splits on Is3DProgram. Every other type goes through
            // CreateDefaultChain with its corrections.
            ProgramType programType = ConfigCreatorCommon.IdentifyProgram(RecordingBegin.Image);
            P2K_EO_FCTID_TYPE programNrOrPresel = RecordingBegin.Image.ProgramNr.IsGeneric() ? RecordingBegin.Image.PreselProgramNr : RecordingBegin.Image.ProgramNr;
            switch (programType)
            {
                case ProgramType.Sided:
                    return CreateCalibrationBlock(MainType);
                case ProgramType.Diagnostic:
                    return ConfigCreatorCommon.CreateTrackDataBlock(RecordingBegin);
                case ProgramType.AdjustPan:
                    if (Is3DProgram(programNrOrPresel))
                    {
                        // 2x2 binning selects the BLEMISH_B2x2 map and any other binning selects
                        // BLEMISH_B1x1. Only frame index 50 passes the gate, and it then runs
                        // through blemish correction and the image filter corrector in that order.
                        var blemishType = ((RecordingBegin.Image.PixelBinning == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_2X2)) ?
                        CALIB_SUB_TYPE.BLEMISH_B2x2 : CALIB_SUB_TYPE.BLEMISH_B1x1;
                        var gateIndex = ConfigCreatorCommon.CreateIndexGateBlock("", "50");
                        var blemishCorrection = CreateBlemishCorrectionBlock("", MainType, blemishType);
                        var imageFilter = new ImageFilterCorrectorParameter();
                        var imageFilterBlock = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<ImageFilterCorrectorParameter, ImageFilterCorrector>("projImageFilterCorrector", imageFilter), false);
                        return gateIndex.Append(blemishCorrection).Append(imageFilterBlock);
                    }
                    else //default implementation
                    {
                        // Non-3D adjust programs get no correction, only the track data block.
                        return ConfigCreatorCommon.CreateTrackDataBlock(RecordingBegin);
                    }

                default:
                    return CreateDefaultChain(programType);
            }
        }

        public IChainBlock CreateReorderSteps()
        {
            // The reorder step is one FlatPanelReorderComponent with default parameters, wrapped
            // as a non-leaf block.
            IComponentConfig flatPanelReorder = ConfigCreatorCommon.CreateComponentConfig<FlatPanelReorderComponentParameter, FlatPanelReorderComponent>("fpReorderComponent", new FlatPanelReorderComponentParameter());
            return new ChainBlock(flatPanelReorder, false);
        }

        /// <summary>
        /// Returns the part of the chain config name, that depends solely on the sensor type (FF, BW etc.)
        /// </summary>
        public string GetChainNameSensorPart()
        {
            // The value is constant: every recording on this sensor yields "FP".
            return "FP";
        }

        /// <summary>
        /// Returns the names of additional config parts, which are needed for specific recording beginnings (which panel, which corrections/calibrations active, etc.)
        /// </summary>
        public IEnumerable<String> GetChainNameAdditionalParts()
        {
            // No recording adds extra name parts for this sensor.
            return Enumerable.Empty<String>();
        }

        /// <summary>
        /// Returns two branches. The first is a no-op start block feeding a diamond of frame gates
        /// that ends in a TIFF writer. The second is blemish extraction ending in a calibration
        /// file sink for the binning-dependent blemish subtype.
        /// </summary>
        private List<IChainBlock> CreateBlemishStorage()
        {
            List<IChainBlock> blemishStorage = new List<IChainBlock>();
            CALIB_SUB_TYPE blemishType = ((RecordingBegin.Image.PixelBinning == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_2X2)) ?
            CALIB_SUB_TYPE.BLEMISH_B2x2 : CALIB_SUB_TYPE.BLEMISH_B1x1;
            ProgramType programType = ConfigCreatorCommon.IdentifyProgram(RecordingBegin.Image);
            // relaxed is true for every program type except Diagnostic. When this is reached from
            // the Diagnostic case of CreateImageStorageSteps, extraction therefore runs
            // non-relaxed and, through CreateBlemishExtractionBlock, with LogStatistics set.
            var blemMapExtra = CreateBlemishExtractionBlock("", MainType, relaxed: (programType != ProgramType.Diagnostic));
            var blemMapFile = ConfigCreatorCommon.CreateCalibrationFileDataSink("",MainType, blemishType);
            blemMapExtra = blemMapExtra.Append(blemMapFile);
            var projInfos = new List<ProjectionInformation>() {
                new ProjectionInformation() { FrameType = FrameType.FT_DARK, Index = 40 },
                new ProjectionInformation() { FrameType = FrameType.FT_XRAY, Index = 15 },
                new ProjectionInformation() { FrameType = FrameType.FT_XRAY, Index = 100 }
            }; //Temporary export of some frames for debugging
            var filterArray = ConfigCreatorCommon.CreateProjectionGateBlocks("", projInfos.ToArray());
            var blemishTiffWriter = ConfigCreatorCommon.CreateTiffWriterBlock("", DataObjectResultType.ObjResTypeImage);
            var blocksForBranching = ConfigCreatorCommon.CreateNoOpBlock();
            // The three gates are passed as the diamond's additional blocks, with the TIFF writer
            // as its closing block. As a result, dark frame 40 and X-ray frames 15 and 100 reach
            // the writer.
            blemishStorage.Add(blocksForBranching.DiamondAppend(blemishTiffWriter, false, additionalBlocks: filterArray));
            blemishStorage.Add(blemMapExtra);
            return blemishStorage;
        }

        /// <summary>
        /// blemishTypePre picks a BLEMISH subtype for correction, while blemishTypeFinal picks a
        /// SHADING subtype for the coefficients file. Both follow the same rule: 2x2 binning versus
        /// anything else.
        /// </summary>
        private List<IChainBlock> CreateCalibrationStorage()
        {
            CALIB_SUB_TYPE blemishTypePre = ((RecordingBegin.Image.PixelBinning == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_2X2)) ?
                CALIB_SUB_TYPE.BLEMISH_B2x2 : CALIB_SUB_TYPE.BLEMISH_B1x1;
            CALIB_SUB_TYPE blemishTypeFinal = ((RecordingBegin.Image.PixelBinning == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_2X2)) ?
                CALIB_SUB_TYPE.SHADING_B2x2 : CALIB_SUB_TYPE.SHADING_B1x1;

            List<IChainBlock> calibrationStorage = new List<IChainBlock>();


            var storeShadingCoeffsFile = ConfigCreatorCommon.CreateCalibrationFileDataSink("",MainType, blemishTypeFinal);
            // The shading coefficients sink is added as its own branch, with nothing appended
            // behind it.
            calibrationStorage.Add(storeShadingCoeffsFile);

            var progLut = LUTFilterParameter.Create16BitNormalize(false, false);
            var progLutBlock = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<LUTFilterParameter, LUTCorrector>("LUT", progLut), false);

            var blemMap = CreateBlemishCorrectionBlock("",MainType, blemishTypePre);
            var blemMapOut = ConfigCreatorCommon.CreateImageContainerDataSink("");
            var blemMapTiffWriter = ConfigCreatorCommon.CreateTiffWriterBlock("", DataObjectResultType.ObjResTypeImage);

            // Prepend puts blemish correction ahead of the 16-bit normalizing LUT, so stored
            // images are blemish-corrected before normalization. AppendLeafs with makeLeaf true
            // then ends the branch in both the TIFF writer and the image container sink.
            var blocks = progLutBlock.Prepend(blemMap);
            blocks = blocks.AppendLeafs(new IChainBlock[] { blemMapTiffWriter, blemMapOut }, makeLeaf: true);
            calibrationStorage.Add(blocks);

            return calibrationStorage;
        }


        /// <summary>
        /// Starts from the track data block and closes it with a diamond. Dark current correction
        /// and blemish extraction, plus the SIM raw writer in SIM mode, form the inner blocks, and
        /// shading extraction is the closing block.
        /// </summary>
        private IChainBlock CreateCalibrationBlock(CALIB_MAIN_TYPE mainType)
        {
            var frame = ConfigCreatorCommon.CreateTrackDataBlock(RecordingBegin);

            var dcCorr = CreateDarkCurrentCorrectionBlock("");

            // extract blemishes first to avoid gaps in blemish table
            var blemishExtraction = CreateBlemishExtractionBlock("", mainType, relaxed: true);

            var shadExtraParams = new ShadingExtractorParameter(mainType, false);
            var scadingExtraction = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<ShadingExtractorParameter, ShadingExtractor>("ShadingExtractor", shadExtraParams), false);
            if (DpConfig.CorrOutputMode == CorrOutputMode.SIM)
            {
                // In SIM mode the incoming frames are also written under the "Input" prefix, as an
                // extra inner block of the same diamond.
                IChainBlock simWriter = ConfigCreatorCommon.CreateSimWriterCorrectedRawData("Input", 300);
                frame = frame.DiamondAppend(scadingExtraction, withShortCut: false, dcCorr, blemishExtraction, simWriter);
            }
            else
            {
                frame = frame.DiamondAppend(scadingExtraction, withShortCut: false, dcCorr, blemishExtraction);
            }

            return frame;
        }

        private IChainBlock CreateDefaultChain(ProgramType programType)
        {
            // Binning picks the blemish map for both correction chains built here. 2x2 binning
            // gives BLEMISH_B2x2 and any other binning gives BLEMISH_B1x1.
            CALIB_SUB_TYPE blemishType = ((RecordingBegin.Image.PixelBinning == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_2X2)) ?
                CALIB_SUB_TYPE.BLEMISH_B2x2 : CALIB_SUB_TYPE.BLEMISH_B1x1;
            var frame = ConfigCreatorCommon.CreateTrackDataBlock(RecordingBegin);

            // Shading correction applies to every 3D recording (it gives the reconstruction's log step float
            // frames and their I0 norm value) and to Bisection or BiteWing programs in 2D.
            bool withShading = MainType == CALIB_MAIN_TYPE.CALIB_3D || programType == ProgramType.Bisection || programType == ProgramType.BiteWing;

            // Diaphragm correction applies only to 3D recordings of Bisection or BiteWing programs.
            bool withDiaCorr = (MainType == CALIB_MAIN_TYPE.CALIB_3D) && (programType == ProgramType.Bisection || programType == ProgramType.BiteWing);

            // This check reads ProgramNr and PreselProgramNr directly, not the resolved program
            // number. A recording therefore counts as BITEWING_PLUS if either field holds that
            // value, even when ProgramNr is not generic.
            bool isBW = RecordingBegin.Image.ProgramNr == P2K_EO_FCTID_TYPE.EO_FCT_PAN_BITEWING_PLUS || RecordingBegin.Image.PreselProgramNr == P2K_EO_FCTID_TYPE.EO_FCT_PAN_BITEWING_PLUS;
            // Example: a 3D BiteWing recording gives withShading true and withDiaCorr true, while
            // a 2D Bisection recording gives withShading true and withDiaCorr false.
            var corrBlock = CreateCorrectionBlock("", MainType, blemishType, withDiaCorr, withShading, isBW);

            //additional correction for PA projections, if PA projections should be exported.
            if ((DpConfig.ProjectionOutput != null))
            {
                // Requested dark projections are attached as output blocks on the track data block
                // with makeLeaf false, ahead of any correction.
                if (DpConfig.ProjectionOutput.Any(projInfo => projInfo.FrameType == FrameType.FT_DARK))
                {
                    frame.AppendLeafs(ConfigCreatorCommon.CreateProjectionOutputs("darkOut", DpConfig.ProjectionOutput.Where(projInfo=>projInfo.FrameType == FrameType.FT_DARK)), makeLeaf: false);
                }
                if (DpConfig.ProjectionOutput.Any(projInfo => projInfo.FrameType == FrameType.FT_XRAY))
                {
                    // Requested X-ray projections get their own correction chain with the
                    // "additional" prefix: no diaphragm, no shading, no ripple reduction. It ends
                    // in the output leaves and is attached to the track data block before the main
                    // correction is appended.
                    var firstCorrBlockPA = CreateCorrectionBlock("additional", MainType, blemishType, false, false);
                    var projectionOutputPA = ConfigCreatorCommon.CreateProjectionOutputs("xrayOut", DpConfig.ProjectionOutput.Where(projInfo => projInfo.FrameType == FrameType.FT_XRAY));
                    firstCorrBlockPA = firstCorrBlockPA.AppendLeafs(projectionOutputPA, true);
                    frame.AppendLeafs(new IChainBlock[] { firstCorrBlockPA }, false);
                }
            }

            // The main correction chain is appended last, after any projection-output branches
            // have been attached.
            frame = frame.Append(corrBlock);
            return frame;
        }

        private IChainBlock CreateShadingCorrectionBlock(string prefix, CALIB_MAIN_TYPE mainType)
        {
            var shadingCorrParams = new ShadingCorrectorParameter(mainType, RecordingBegin);
            // The prefix keeps component names of the main and "additional" chains apart. For
            // example, "additional" yields "additionalshadingCorrection".
            return new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<ShadingCorrectorParameter, ShadingCorrector>(prefix + "shadingCorrection", shadingCorrParams), false);
        }

        private IChainBlock CreateDarkCurrentCorrectionBlock(string prefix)
        {
            var darkCurrentCorrectorParams = new DarkCurrentCorrectorParameter();
            // The dark current corrector uses default parameters. Its name is the prefix followed
            // by "dcCorrection".
            return new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<DarkCurrentCorrectorParameter, DarkCurrentCorrector>(prefix + "dcCorrection", darkCurrentCorrectorParams), false);
        }

        private IChainBlock CreateBlemishCorrectionBlock(string prefix, CALIB_MAIN_TYPE mainType, CALIB_SUB_TYPE subType)
        {
            var blemishCorrectorFin = new BlemishCorrectorParameter(mainType, subType);
            // Main and sub type choose the blemish correction data. The name is the prefix
            // followed by "blemishCorrection".
            return new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<BlemishCorrectorParameter, BlemishCorrector>(prefix + "blemishCorrection", blemishCorrectorFin), false);
        }

        /// <summary>
        /// Binning selects the blemish subtype in the same way as the callers. Diagnostic programs
        /// additionally turn on LogStatistics, whatever relaxed is.
        /// </summary>
        private IChainBlock CreateBlemishExtractionBlock(string prefix, CALIB_MAIN_TYPE mainType, bool relaxed)
        {
            CALIB_SUB_TYPE blemishType = ((RecordingBegin.Image.PixelBinning == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_2X2)) ?
                CALIB_SUB_TYPE.BLEMISH_B2x2 : CALIB_SUB_TYPE.BLEMISH_B1x1;
            var blemRawParamsRelaxed = new BlemishExtractorParameter(mainType, blemishType, relaxed);
            if (ConfigCreatorCommon.IdentifyProgram(RecordingBegin.Image) == ProgramType.Diagnostic)
            {
                blemRawParamsRelaxed.LogStatistics = true;
            }
            return new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<BlemishExtractorParameter, BlemishExtractor>(prefix + "BlemishExtractor", blemRawParamsRelaxed), false);
        }


        private IChainBlock CreateDiaphragmCorrectionBlock(string prefix, CALIB_MAIN_TYPE mainType)
        {
            var parameter = new DiaphragmCorrectorParameter(RecordingBegin);
            // Only RecordingBegin configures the diaphragm corrector; mainType does not feed into
            // the parameter.
            return new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<DiaphragmCorrectorParameter, DiaphragmCorrector>(prefix + "diaCorrection", parameter), false);
        }

        /// <summary>
        /// The order is dark current, then ripple reduction if BW+, then diaphragm if requested and
        /// not BW+, then shading, then blemish, then the image filter for 3D, then diaphragm if
        /// BW+. Example: a 2D BW+ recording yields dark current, ripple, shading, blemish and
        /// diaphragm. A 3D Bisection recording yields dark current, diaphragm, shading, blemish and
        /// the image filter.
        /// </summary>
        private IChainBlock CreateCorrectionBlock(string prefix, CALIB_MAIN_TYPE mainType, CALIB_SUB_TYPE subType, bool withDiaCorrection, bool withShadingCorrection, bool isBWPlus = false)
        {
            var corrBlock = CreateDarkCurrentCorrectionBlock(prefix);
            if (isBWPlus)
            {
                var rippleParameter = new RippleReductionFilterParameter();
                // SetBWplus configures the ripple filter for the BITEWING_PLUS program before its
                // component config is created.
                rippleParameter.SetBWplus();
                var ripple = ConfigCreatorCommon.CreateComponentConfig<RippleReductionFilterParameter, RippleReductionFilter>(prefix + "rippleReduction", rippleParameter);
                corrBlock = corrBlock.Append(new ChainBlock(ripple, false));
            }

            
            // Excluding BW+ here keeps diaphragm correction from being added twice. For BW+ it
            // runs at the very end, after blemish correction and any image filter.
            if (withDiaCorrection && (!isBWPlus))
            {
                corrBlock = corrBlock.Append(CreateDiaphragmCorrectionBlock(prefix, mainType));
            }
            
            if (withShadingCorrection)
            {
                corrBlock = corrBlock.Append(CreateShadingCorrectionBlock(prefix, mainType));
            }
            corrBlock = corrBlock.Append(CreateBlemishCorrectionBlock(prefix, mainType, subType));

            if (mainType == CALIB_MAIN_TYPE.CALIB_3D)
            {
                // Only 3D chains get the image filter block, placed after blemish correction.
                corrBlock = corrBlock.Append(ConfigCreatorCommon.CreateImageFilterBlock(prefix, RecordingBegin));
            }

            if (isBWPlus)
            {
                corrBlock = corrBlock.Append(CreateDiaphragmCorrectionBlock(prefix, mainType));
            }
            return corrBlock;
        }

        private bool Is3DProgram(P2K_EO_FCTID_TYPE programNr)
        {
             // Returns true when the program number falls within either of two inclusive enum
             // ranges, EO_FCT_256_CCD_PARAM through EO_FCT_511_CCD_PARAM or EO_FCT_512_CCD_PARAM
             // through EO_FCT_767_CCD_PARAM. The comparison uses the enum's underlying values.
             bool normalDiodeProgram = (programNr >= P2K_EO_FCTID_TYPE.EO_FCT_256_CCD_PARAM) && (programNr <= P2K_EO_FCTID_TYPE.EO_FCT_511_CCD_PARAM);
             bool diodeProgram = (programNr >= P2K_EO_FCTID_TYPE.EO_FCT_512_CCD_PARAM) && (programNr <= P2K_EO_FCTID_TYPE.EO_FCT_767_CCD_PARAM);
             return normalDiodeProgram || diodeProgram;
        
        }

    }
}
