/*
 * Builds the individual processing-chain blocks that the configuration creators put together. Each
 * factory method fills a plugin parameter object and passes it to CreateComponentConfig, which
 * stores the parameter serialized as an XML element together with the plugin type; the result is
 * wrapped in a ChainBlock. Component names are a caller-supplied prefix followed by a fixed
 * suffix, so two calls with the same prefix give the same component name. The gate and output
 * helpers link blocks with Append and AppendLeafs. IdentifyProgram turns a recording's program
 * number into the program type that helpers such as CreateAjatGapCorrector take as input.
 */
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;
using Evvovik.DataProcessing.Plugins.CalibrationFileDataSink;
using Evvovik.DataProcessing.Plugins.ImageContainerDataSink;
using Evvovik.DataProcessing.Plugins.ImageFilterCorrector;
using Evvovik.DataProcessing.Plugins.LUTFilter;
using Evvovik.DataProcessing.Plugins.MetaDataSink;
using Evvovik.DataProcessing.Plugins.SIMWriterDataSink;
using Evvovik.DataProcessing.Plugins.TiffWriterDataSink;
using Evvovik.DataProcessing.Plugins.TrackDataAppender;
using Evvovik.DataProcessing.Plugins.Utilities;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using DefsImPos = Evvovik.Acquisition.Common.Defines.RecordingBeginV2.PositionType;
using DefsImType = Evvovik.DataProcessing.Tools.ChainConfig.ProgramType;
using P2Dev = Evvovik.Acquisition.Common.Defines.RecordingBeginV2.DeviceType;
using P2Img = Evvovik.Acquisition.Common.Defines.RecordingBeginV2.ImageType;

namespace Evvovik.DataProcessing.Tools.ChainConfigCreator
{
    public static class ConfigCreatorCommon
    {
        /// <summary>
        /// The parameter is built from the whole recording-begin record, and the name is the fixed
        /// "trackData" with no prefix, so every block made here carries the same component name.
        /// </summary>
        public static IChainBlock CreateTrackDataBlock(RecordingBeginV2 recordingBegin)
        {
            var param = new TrackDataAppenderParameter(recordingBegin);
            var compConfig = CreateComponentConfig<TrackDataAppenderParameter, TrackDataAppender>("trackData", param);
            var mainBlock = new ChainBlock(compConfig);
            return mainBlock;
        }

        /// <summary>
        /// The parameter comes from the device's sensor type, and the component is named prefix
        /// plus "imageFilterCorrector".
        /// </summary>
        public static IChainBlock CreateImageFilterBlock(string prefix, RecordingBeginV2 recordingBegin)
        {
            ImageFilterCorrectorParameter filterCorrParam;
            if (MiscStaticTools.IsGeneric(recordingBegin.Image.ProgramNr))
            {
                filterCorrParam = new ImageFilterCorrectorParameter(recordingBegin.Device.SensorType);
            }
            else
            {
                filterCorrParam = new ImageFilterCorrectorParameter(recordingBegin.Device.SensorType);
            }
            var comp = CreateComponentConfig<ImageFilterCorrectorParameter, ImageFilterCorrector>(prefix + "imageFilterCorrector", filterCorrParam);
            var block = new ChainBlock(comp, false);
            return block;
        }

        /// <summary>
        /// Writes corrected raw frames in multi-frame mode, the given number of frames per file; the prefix is
        /// both the writer's base name and the start of the component name.
        /// </summary>
        public static IChainBlock CreateSimWriterCorrectedRawData(string prefix, int framecount)
        {
            var simWriterParam = new SIMWriterDataSinkParameter(framecount, prefix, DataObjectResultType.CORRECTED_RAW_DATA, ImageStorageMode.MULTIFRAME);
            var simCompConfig = CreateComponentConfig<SIMWriterDataSinkParameter, SIMWriterDataSink>(prefix + "frameOut", simWriterParam);
            var simWriterBlock = new ChainBlock(simCompConfig, true);
            return simWriterBlock;
        }

        /// <summary>
        /// Uses default image container parameters and names the component prefix plus
        /// "ImageContainer".
        /// </summary>
        public static IChainBlock CreateImageContainerDataSink(string prefix)
        {
            var icdsParams = new ImageContainerDataSinkParameter();
            var icdsComp = CreateComponentConfig<ImageContainerDataSinkParameter, ImageContainerDataSink>(prefix + "ImageContainer", icdsParams);
            var icdsBlock = new ChainBlock(icdsComp, true);
            return icdsBlock;
        }

        /// <summary>
        /// Splits the projections by frame type and builds one type-and-index gate chain for each
        /// type that has entries: dark frames under prefix + "DC", X-ray frames under prefix +
        /// "XRAY". Any other frame type is ignored. When neither type occurs, the method returns
        /// null rather than an empty array.
        /// </summary>
        public static IChainBlock[] CreateProjectionGateBlocks(string prefix, IEnumerable<ProjectionInformation> projInfos)
        {
            // These are deferred LINQ queries that run again on each Any() and ToArray(), so
            // projInfos is enumerated several times. Example: index 0 dark, 1 X-ray and 2 X-ray
            // give a DC gate permitting "0" and an XRAY gate permitting "1" and "2".
            var dcIdx = projInfos.Where(x => x.FrameType == FrameType.FT_DARK).Select(x => x.Index.ToString());
            var xrayIdx = projInfos.Where(x => x.FrameType == FrameType.FT_XRAY).Select(x => x.Index.ToString());

            var blocks = new List<IChainBlock>();

            if (dcIdx.Any())
                blocks.Add(CreateTypeIndexGateBlock(prefix + "DC", FrameType.FT_DARK, dcIdx.ToArray()));
            if (xrayIdx.Any())
                blocks.Add(CreateTypeIndexGateBlock(prefix + "XRAY", FrameType.FT_XRAY, xrayIdx.ToArray()));

            if (!blocks.Any())
                return null;

            return blocks.ToArray();
        }

        /// <summary>
        /// Holds a NoOpComponentConfig instead of a serialized plugin parameter, and takes no
        /// prefix, so it has no per-call name.
        /// </summary>
        public static IChainBlock CreateNoOpBlock()
        {
            return new ChainBlock(new NoOpComponentConfig(), false);
        }

        /// <summary>
        /// Builds a metadata sink for the given result type, named prefix plus "MetaData".
        /// </summary>
        public static IChainBlock CreateMetaDataSink(string prefix, DataObjectResultType dort)
        {
            var metaParams = new MetaDataSinkParameter(dort);
            var metaComp = CreateComponentConfig<MetaDataSinkParameter, MetaDataSink>(prefix + "MetaData", metaParams);
            var metaBlock = new ChainBlock(metaComp, true);
            return metaBlock;
        }

        /// <summary>
        /// The output format selects the preset. BitDepth_12 uses the 12-bit normalize preset,
        /// which takes only storeMinMax, so normalizeMaxOnly has no effect there. Every other
        /// format, including the default BitDepth_16, uses the 16-bit preset. The component is
        /// named prefix plus "LUT".
        /// </summary>
        public static IChainBlock CreateNormalizingLUT(string prefix, VolumeFormat outputFormat = VolumeFormat.BitDepth_16, bool storeMinMax = false, bool normalizeMaxOnly = false)
        {
            var lutParams = outputFormat == VolumeFormat.BitDepth_12 ? LUTFilterParameter.Create12BitNormalize(storeMinMax) : LUTFilterParameter.Create16BitNormalize(storeMinMax, normalizeMaxOnly);
            var lutComp = CreateComponentConfig<LUTFilterParameter, LUTCorrector>(prefix + "LUT", lutParams);
            var block = new ChainBlock(lutComp);
            return block;
        }
        
        /// <summary>
        /// Uses the same LUTCorrector and the same name, prefix plus "LUT", as
        /// CreateNormalizingLUT, but with the preset from Create16BitAndAndScalingOnlyIfRequired.
        /// Both in one chain under one prefix would share a component name.
        /// </summary>
        public static IChainBlock Create16BitAndAndScalingOnlyIfRequiredLUT(string prefix, bool storeMinMax = false)
        {
            var lutParams = LUTFilterParameter.Create16BitAndAndScalingOnlyIfRequired(storeMinMax);
            var lutComp = CreateComponentConfig<LUTFilterParameter, LUTCorrector>(prefix + "LUT", lutParams);
            var block = new ChainBlock(lutComp);
            return block;
        }

        /// <summary>
        /// Fans the 16-bit LUT output out to two leaves: a TIFF writer for the given result type
        /// and an image container sink. All three share the prefix, giving prefix+"LUT",
        /// prefix+"Tiff" and prefix+"ImageContainer". The caller gets whatever AppendLeafs returns.
        /// </summary>
        public static IChainBlock Create16BitNormalizingLUTWithOutput(string prefix, DataObjectResultType dort, bool storeMinMax = false, bool normalizeMaxOnly = false)
        {
            var lut = CreateNormalizingLUT(prefix, VolumeFormat.BitDepth_16, storeMinMax, normalizeMaxOnly);
            var tiffWriter = CreateTiffWriterBlock(prefix, dort);
            var imageContainer = CreateImageContainerDataSink(prefix);

            var resultBlock = lut.AppendLeafs(new IChainBlock[] { tiffWriter, imageContainer });

            return resultBlock;
        }

        /// <summary>
        /// The result type defaults to VOLUME_COMPLETE. A null or empty basename leaves
        /// ImageBaseName as the parameter constructor set it; any other value overrides it.
        /// </summary>
        public static IChainBlock CreateTiffWriterBlock(string prefix, DataObjectResultType dort = DataObjectResultType.VOLUME_COMPLETE, string basename = null)
        {
            var tiffParams = new TiffWriterDataSinkParameter(dort);
            if (!string.IsNullOrEmpty(basename))
                tiffParams.ImageBaseName = basename;
            var tiffComp = CreateComponentConfig<TiffWriterDataSinkParameter, TiffWriterDataSink>(prefix+"Tiff", tiffParams);
            var tiffBlock = new ChainBlock(tiffComp, true);
            return tiffBlock;
        }

        /// <summary>
        /// Builds a calibration file sink for the given main and sub calibration type, named prefix
        /// plus "caliDS".
        /// </summary>
        public static IChainBlock CreateCalibrationFileDataSink(string prefix, CALIB_MAIN_TYPE mainType, CALIB_SUB_TYPE subtype)
        {
            var calParam = new CalibrationFileDataSinkParameter(mainType, subtype);
            var calComponentConfig = CreateComponentConfig<CalibrationFileDataSinkParameter, CalibrationFileDataSink>(prefix + "caliDS", calParam);
            var calBlock = new ChainBlock(calComponentConfig, true);

            return calBlock;
        }

        /// <summary>
        /// Builds a two-stage gate chain: a type gate followed by an index gate. FT_DARK gives a
        /// dark gate, and any other frame type gives an X-ray gate. Example: prefix "pDC", FT_DARK,
        /// "0", "5" gives "pDCTypeGate" followed by "pDCIdxGate", which permits indexes 0 and 5.
        /// </summary>
        public static IChainBlock CreateTypeIndexGateBlock(string prefix, FrameType frametype, params string[] index)
        {
            var filterDC = new GateParameter(frametype == FrameType.FT_DARK ? GateParameter.GateType.DARK_GATE : GateParameter.GateType.XRAY_GATE);

            var filterDCComp = CreateComponentConfig<GateParameter, Gate>(prefix + "TypeGate", filterDC);

            // The permit names the ProjectionInformation.Index property through nameof, so
            // renaming that property keeps the permit pointing at it.
            var indexDC = GateParameter.Permit.CreateIProjectionPermit(nameof(ProjectionInformation.Index), index);

            var filterDCParam2 = new GateParameter(indexDC);

            var filterDCComp2 = CreateComponentConfig<GateParameter, Gate>(prefix + "IdxGate", filterDCParam2);

            IChainBlock block = new ChainBlock(filterDCComp);
            // block is reassigned, so the method returns the block that Append produces rather
            // than the first gate alone.
            block = block.Append(new ChainBlock(filterDCComp2));

            return block;
        }

        /// <summary>
        /// This gate checks only the index, with no frame-type check. It uses the suffix "IdxGate",
        /// the same one as the second stage of CreateTypeIndexGateBlock.
        /// </summary>
        public static IChainBlock CreateIndexGateBlock(string prefix, params string[] index)
        {
            var filterIDX = GateParameter.Permit.CreateIProjectionPermit(nameof(ProjectionInformation.Index), index);
            var gateParam = new GateParameter(filterIDX);
            var filterIdxComp = CreateComponentConfig<GateParameter, Gate>(prefix + "IdxGate", gateParam);
            var block = new ChainBlock(filterIdxComp);
            return block;
        }

        /// <summary>
        /// Builds a single OPGPRECALC_GATE gate, named prefix plus "PreCalcGate".
        /// </summary>
        public static IChainBlock CreatePreCalcGate(string prefix)
        {
            var preCalcParam = new GateParameter(GateParameter.GateType.OPGPRECALC_GATE);
            var preCalcComp = CreateComponentConfig<GateParameter, Gate>(prefix + "PreCalcGate", preCalcParam);

            var block = new ChainBlock(preCalcComp, false);
            return block;
        }

        /// <summary>
        /// Ortho, Intraoral and Sided programs get the service parameter set; all other program types keep
        /// the constructor defaults.
        /// </summary>
        public static IChainBlock CreateAjatGapCorrector(string prefix, DefsImType progType)
        {
            bool bSKorDC = progType == DefsImType.Intraoral || progType == DefsImType.Ortho;
            var ajatGapCorrParams = new AjatGapCorrectorParameter();
            if (bSKorDC || progType == DefsImType.Sided)
            {
                ajatGapCorrParams.InitParameterForService();
            }
            // The plugin type is written with its Plugins.AjatGapCorrector namespace path, and the
            // component is named prefix plus "ajatGapCorrector".
            var ajatComp = CreateComponentConfig<AjatGapCorrectorParameter, Plugins.AjatGapCorrector.AjatGapCorrector>(prefix + "ajatGapCorrector", ajatGapCorrParams);
            var ajatBlock = new ChainBlock(ajatComp);
            return ajatBlock;
        }

        /// <summary>
        /// Builds a gate chain for each frame type present via CreateProjectionGateBlocks. The same
        /// TIFF projection writer block, whose image base name is prefix plus "Projection", is then
        /// appended to each chain. The gates array is returned with each entry replaced by its
        /// Append result.
        /// </summary>
        public static IChainBlock[] CreateProjectionOutputs(string prefix, IEnumerable<ProjectionInformation> projInfo)
        {
            var gates = CreateProjectionGateBlocks(prefix, projInfo);
            var tiffOut = CreateTiffWriterBlock(prefix, DataObjectResultType.PROJECTION, prefix + "Projection");
            for (int i = 0; i < gates.Length; i++)
            {
                gates[i] = gates[i].Append(tiffOut);
            }
            return gates;
        }

        /// <summary>
        /// Maps the recording's program number to the program type that drives chain selection.
        /// Ceph recordings are handled on their own; only the continuous offset calibration goes on to
        /// the general rules below, with its preselected program.
        /// </summary>
        public static DefsImType IdentifyProgram(P2Img imageType)
        {
            // prog may later be replaced by the preselected program number, in the Ceph continuous
            // case or when it is generic. All later program tests use prog, while the sequence id
            // tests read imageType directly.
            var prog = imageType.ProgramNr;
            // Ceph branch: every path but the continuous case returns here. The continuous case
            // takes the preselected program and classifies it by the general rules below.
            if (imageType.RecordingKind == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_CEPH)
            {
                // Example: a Ceph recording with XRAY_CEPHSCAN_OFFSETCALIB_GAP returns Apkp here.
                // One with XRAY_CEPHSCAN_ORTHO_1024HR hits default and returns Unknown, although
                // the general switch below would map it to Ceph.
                switch (prog)
                {
                    case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_FAST:
                    case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_POM:
                    case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_POM_FAST:
                    case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_SELECTED:
                    case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_SELECTED_FAST:
                    case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_SELECTED_POM:
                    case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_SELECTED_POM_FAST:
                        return DefsImType.Intraoral;
                    case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_AIRSHADOW:
                        return DefsImType.Sided;
                    case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_GAP:
                    case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_GAPFULLRES:
                    case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_GAPLOWRES:
                        return DefsImType.Apkp;
                    case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_CONTINUOUS:
                        // Sequence id 39600 returns Apkp before the preselected program is looked
                        // at.
                        if (imageType.SequenceID == 39600) // Special case for AirshadowMax 
                            return DefsImType.Apkp;

                        prog = imageType.PreselProgramNr;
                        break;
                    default:
                        return DefsImType.Unknown;
                }
            }

            // For a Ceph continuous recording, prog already holds the preselected number at this
            // point, so this generic check tests that value.
            if (MiscStaticTools.IsGeneric(prog))
                prog = imageType.PreselProgramNr;

            // The range is half-open: programs from GECICKCPROGRAMCONST up to but not including
            // GECICKCPROGRAMCONST_HR are Unknown, and the HR constant itself goes on to the later
            // checks.
            if (prog >= P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_GECICKCPROGRAMCONST && prog < P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_GECICKCPROGRAMCONST_HR)
                return DefsImType.Unknown;

            // Within the special region only the two listed sequence ids count as Apkp; any other id
            // is Unknown, whatever the program number.
            if (prog >= P2K_EO_FCTID_TYPE.SW_EO_FCTID_SPECIALREGION1START && prog < P2K_EO_FCTID_TYPE.SW_EO_FCTID_SPECIALREGION1END)
            {
                if (imageType.SequenceID == 9600 || imageType.SequenceID == 9640)  // Special case for AirshadowMax and Completeness AC
                    return DefsImType.Apkp;
                else
                    return DefsImType.Unknown;
            }
                
            // A program inside either range above has already returned, so it never reaches these
            // explicit lists.
            switch (prog)
            {
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_DENTAL_2CYL:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_DENTAL_2CYLHR:
                    return DefsImType.Intraoral;

                case P2K_EO_FCTID_TYPE.SW_EO_FCTID_RECO_IMPLANT_COMPLETENESSCHECK:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_IMPLANT_1024HR:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_IMPLANT_640LR:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_IMPLANT_SVS1024_2400:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_IMPLANTSPLIT_1024HR:
                    return DefsImType.IAC;

                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_ORTHO_1024HR:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_ORTHO_1280VHR:
                    return DefsImType.Ceph;

                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_CC:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_CCFAST:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_CCPOM:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_CCPOM_FAST:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_CONTINOUS_CC:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_CONTINOUS_CCFAST:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_CONTINOUS_CCPOMORIG:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_CONTINOUS_CCPOM_FAST:
                    return DefsImType.Ortho;

                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_DC:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_DC_FAST:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_FOV:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_IMPLANT:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_IMPLANT_FAST:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_ORTHO:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_ORTHO_FAST:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_ORTHO_POM:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_PAN:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_PAN_FAST:
                    return DefsImType.Sided;

                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_TMJ:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_COMPL:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_CONTINOUS_TMJL:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_CONTINOUS_TMJR:
                case P2K_EO_FCTID_TYPE.SW_EO_FCTID_RECO_PREPROCESS_TAOMODE:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_TAOMODE:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_TAOMODE_FAST:
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_TMJFULL:
                    return DefsImType.Apkp;

                // BLCAMSWITCH is listed here so that it returns Unknown without reaching the range
                // and sequence id checks in default.
                case P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_BLCAMSWITCH:
                    return DefsImType.Unknown;

                default:
                    // Both ranges here include both ends, unlike the half-open ranges above.
                    // Refsurvey and precalc programs both map to Intraoral.
                    if (prog >= P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_REFSURVEY_START && prog <= P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_REFSURVEY_END)
                        return DefsImType.Intraoral;
                    else if (prog >= P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_PRECALC_START && prog <= P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_PRECALC_END)
                        return DefsImType.Intraoral;

                    // Only a program outside every listed case and range gets here. Sequence id
                    // 59580 maps it to Sided, and any other id gives Unknown.
                    if (imageType.SequenceID == 59580) // CompletenessCheck based on TrueHDTomo
                        return DefsImType.Sided;

                    return DefsImType.Unknown;
            }
        }

        /// <summary>
        /// Every plugin block in this class goes through here. T is the type used for XML
        /// serialization of param, and CTYPE only supplies the component type stored in the config.
        /// The name is passed through unchanged.
        /// </summary>
        public static ComponentConfig CreateComponentConfig<T, CTYPE>(string name, T param)
        {
            return new ComponentConfig(name, XmlHelper<T>.SerializeToXmlElement(param), typeof(CTYPE));
        }
    }
}
