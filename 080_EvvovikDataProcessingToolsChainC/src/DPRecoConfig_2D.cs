/*
 * Builds the processing-chain layout for a 2D panoramic recording. From the recording start data
 * and a data-processing configuration, it assembles chain blocks for reconstruction,
 * post-processing and storage, and produces the name parts that label the chain. The constructor
 * derives the program type once from the recording's image data, and most branches below key off
 * that type, the sensor type and the program number. CreateReconstructionSteps builds one pipeline
 * per pan output entry, and each pipeline runs reconstruction, then post-processing, then storage
 * sinks attached as leaves. The static ResolveDefault methods replace Default settings in pan
 * output entries with concrete values, while the chain builders compare settings against concrete
 * values such as On or FileIn_FileOut.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.AjatGapCorrector;
using Evvovik.DataProcessing.Plugins.CephImageBuilder;
using Evvovik.DataProcessing.Plugins.DICOMDataSink;
using Evvovik.DataProcessing.Plugins.FFPanAutofocusRCU;
using Evvovik.DataProcessing.Plugins.FFPanAutofocusRCUInterop;
using Evvovik.DataProcessing.Plugins.FFPanRCU;
using Evvovik.DataProcessing.Plugins.FFPanRCUInterop;
using Evvovik.DataProcessing.Plugins.ImageFilterCorrector;
using Evvovik.DataProcessing.Plugins.LUTFilter;
using Evvovik.DataProcessing.Plugins.MetaDataSink;
using Evvovik.DataProcessing.Plugins.NGPrePro;
using Evvovik.DataProcessing.Plugins.OmegaPostFilter;
using Evvovik.DataProcessing.Plugins.ShiftAndAdd2DRCU;
using Evvovik.DataProcessing.Plugins.SIMWriterDataSink;
using Evvovik.DataProcessing.Plugins.Utilities;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;

namespace Evvovik.DataProcessing.Tools.ChainConfigCreator
{
    /// <summary>
    /// Implements IDPRecoConfig for panoramic recordings; every property is get-only and set in the
    /// constructor, and the helpers below derive their answers from these values.
    /// </summary>
    public class DPRecoConfig_2D : IDPRecoConfig
    {
        /// <summary>
        /// recordingBegin is dereferenced immediately to derive ProgramType, so it must not be
        /// null.
        /// </summary>
        public DPRecoConfig_2D(RecordingBeginV2 recordingBegin, DataProcessingConfiguration dpconfig, SystemOptions sysopts)
        {
            this.DpConfig = dpconfig;
            RecordingBegin = recordingBegin;
            SystemOptions = sysopts;
            ProgramType = ConfigCreatorCommon.IdentifyProgram(RecordingBegin.Image);
        }

        #region IDPRecoConfig Members

        public DataProcessingConfiguration DpConfig { get; }

        public RecordingBeginV2 RecordingBegin { get; }

        public SystemOptions SystemOptions { get; }

        /// <summary>
        /// Fixed at construction; IsService, IsAPKP, the LUT choice, the storage result type and
        /// the chain name all read it.
        /// </summary>
        public ProgramType ProgramType { get; }

        public IChainBlock CreatePostProcessingSteps()
        {
            // This public overload uses only the first pan output entry with an empty prefix; with
            // an empty PanOutput, FirstOrDefault yields default(PanInformation).
            return CreatePostProcessingSteps("", DpConfig.PanOutput.FirstOrDefault());
        }


        /// <summary>
        /// Grows the post-processing path from a no-op start: an optional gap-mask branch, an
        /// optional raw TIFF branch, the LUT, optional gap correction, the service-only XML and
        /// NGPrePro steps, then the Omega filter unless it is skipped. Side outputs hang off the
        /// path through AppendLeafs, while the main path grows through Append; localPrefix keeps
        /// component names distinct between pipelines.
        /// </summary>
        private IChainBlock CreatePostProcessingSteps(string localPrefix, PanInformation panOutputInfo)
        {
            var current = ConfigCreatorCommon.CreateNoOpBlock();
            // The gap mask leaves through a mask-image gate into its own TIFF writer, attached as
            // a leaf branch beside the main path.
            if (panOutputInfo.WriteGapMask == GapImageMode.On)
            {
                var gate = new GateParameter(GateParameter.GateType.MASKIMAGE_GATE);
                var gateBlock = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<GateParameter, Gate>(localPrefix + "GapImageGate", gate));
                var tiffWriter = ConfigCreatorCommon.CreateTiffWriterBlock(localPrefix + "GapMask", DataObjectResultType.Plain_Element, panOutputInfo.BaseName + "GapMask");
                var tiffOut = gateBlock.Append(tiffWriter);
                current = current.AppendLeafs(new[] { tiffOut });
                // With gap correction off, an inverted mask-image gate goes on the main path, the
                // opposite selection to the gap-mask branch above.
                if (panOutputInfo.ApplyGapCorrection == GapCorrectionMode.Off)
                {
                    var notGap = new GateParameter(GateParameter.GateType.MASKIMAGE_GATE) { Inverted = true };
                    var block = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<GateParameter, Gate>(localPrefix + "NoGapImage", notGap));
                    current = current.Append(block);
                }
            }

            var lut = CreateLut(localPrefix);
            // The raw reconstruction TIFF branches off before the LUT is appended, so it receives
            // the data ahead of LUT conversion.
            if (panOutputInfo.WritePrePostProcImage == PrePostProcMode.PreProcWriteFileOut)
            {
                var rawTiffOut = ConfigCreatorCommon.CreateTiffWriterBlock(localPrefix + "PlainRecoOut", DataObjectResultType.Plain_Reco_Out, panOutputInfo.BaseName + "PanRecoResult");
                current = current.AppendLeafs(new[] { rawTiffOut });
            }
            current = current.Append(lut);

            // Gap correction runs only for the plain SENSOR_RAY_31SL type with correction On, and
            // is left out for the seven-point calibration series.
            if (IsAjatSensor && panOutputInfo.ApplyGapCorrection == GapCorrectionMode.On && !IsSevenPointCalibration)
            {
                current = current.Append(ConfigCreatorCommon.CreateAjatGapCorrector(localPrefix, ProgramType));
            }

            if (IsService)
            {
                current.Append(ConfigCreatorCommon.CreateTiffWriterBlock(localPrefix + "PreProIn", DataObjectResultType.Plain_Element, null));
                // Service and program runs add an XML image builder in pan mode, an ADJUST_XML
                // metadata sink and the NGPrePro step after the LUT.
                var xmlp = new XmlImageBuilderParameter();
                xmlp.UsePanMode = true;
                var xmlpc = ConfigCreatorCommon.CreateComponentConfig<XmlImageBuilderParameter, XmlImageBuilder>(localPrefix + "XmlImageBuilder", xmlp);
                current = current.Append(xmlpc);

                var pmdp = new MetaDataSinkParameter(DataObjectResultType.ADJUST_XML);
                var pmdpc = ConfigCreatorCommon.CreateComponentConfig<MetaDataSinkParameter, MetaDataSink>(localPrefix + "AdjustParamsData", pmdp);
                current.Append(pmdpc, true);

                var nopro = new NGPreProParameter();
                var blem = ConfigCreatorCommon.CreateComponentConfig<NGPreProParameter, NGPrePro>(localPrefix + "NGPrePro", nopro);
                current = current.Append(blem);
            }

            // Returns without Omega when it is Off, or for service and program runs whose mode is
            // still Default. For other runs, a Default mode goes on to OmegaType, which handles it
            // like any mode other than OmegaOnOriginal.
            if (panOutputInfo.OmegaMode == OmegaMode.Off || (IsService && panOutputInfo.OmegaMode == OmegaMode.Default))
            {
                return current;
            }

            var bonusInput = (IChainBlock)null;
            // In FileIn_FileOut mode the Omega input is also written to a TIFF leaf; with pre-calc
            // images on, an inverted pre-calc gate is put in front so pre-calc frames are kept out
            // of that file.
            if (panOutputInfo.WritePrePostProcImage == PrePostProcMode.FileIn_FileOut)
            {
                bonusInput = ConfigCreatorCommon.CreateTiffWriterBlock(localPrefix + "OmegaIn", DataObjectResultType.Plain_Reco_Out, panOutputInfo.BaseName + "PrePostProc");
                if (panOutputInfo.WritePreCalcImages == PreCalcMode.On)
                {
                    var prePass = new GateParameter(GateParameter.GateType.OPGPRECALC_GATE) { Inverted = true };
                    var prePassC = ConfigCreatorCommon.CreateComponentConfig<GateParameter, Gate>(localPrefix + "NoPreCalcGate", prePass);
                    bonusInput = bonusInput.Prepend(prePassC);
                }
            }
            var omegaParam = new OmegaPostFilterParameter(OmegaType(panOutputInfo.OmegaMode));
            var omegaBlock = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<OmegaPostFilterParameter, OmegaPostFilter>(localPrefix + "Omega", omegaParam));
            if (bonusInput != null)
            {
                current = current.AppendLeafs(new[] { bonusInput });
            }
            // Omega is always the last step of the main path, after any side branch has been
            // attached.
            return current.Append(omegaBlock);
        }

        /// <summary>
        /// Maps an Omega mode to the filter's parameter set by sensor type. The private builder
        /// returns early for Off, so reaching here with Off raises ArgumentException.
        /// </summary>
        private OmegaPostFilterParameter.OmegaParamType OmegaType(OmegaMode omegaMode)
        {
            if (omegaMode == OmegaMode.Off)
            {
                throw new ArgumentException("OmegaMode.Off and trying to set Omega parameter");
            }

            // The 31SL_02/04/04F variants use the Ajat gap sets, and BWp gets its own filtered
            // set. PCS_IMEC maps to the SPCS sets. Every other sensor, including plain
            // SENSOR_RAY_31SL, falls to the flat-panel sets.
            switch (RecordingBegin.Device.SensorType)
            {
                case P2K_SENSOR_TYPE.SENSOR_RAY_31SL_02:
                case P2K_SENSOR_TYPE.SENSOR_RAY_31SL_04:
                case P2K_SENSOR_TYPE.SENSOR_RAY_31SL_04F:
                    // Example: a 31SL_04 sensor with OmegaOnFiltered on a BWp program yields
                    // BWPLUS_PAN, while OmegaOnOriginal yields DCS_PAN whatever the program.
                    if (omegaMode == OmegaMode.OmegaOnOriginal)
                    {
                        return OmegaPostFilterParameter.OmegaParamType.DCS_PAN;
                    }
                    if (IsBWp)
                    {
                        return OmegaPostFilterParameter.OmegaParamType.BWPLUS_PAN;
                    }
                    else
                    {
                        return OmegaPostFilterParameter.OmegaParamType.DCS_PAN;
                    }
                case P2K_SENSOR_TYPE.PCS_IMEC:
                    // Both branches return SPCS_PAN, so for this sensor the mode does not change
                    // the result.
                    if (omegaMode == OmegaMode.OmegaOnOriginal)
                    {
                        return OmegaPostFilterParameter.OmegaParamType.SPCS_PAN;
                    }
                    return OmegaPostFilterParameter.OmegaParamType.SPCS_PAN;
                default:
                    // As with PCS_IMEC, the mode does not change the result here.
                    if (omegaMode == OmegaMode.OmegaOnOriginal)
                    {
                        return OmegaPostFilterParameter.OmegaParamType.FP_PAN;
                    }
                    return OmegaPostFilterParameter.OmegaParamType.FP_PAN;
            }
        }

        /// <summary>
        /// IsAjatSensor below matches only the plain SENSOR_RAY_31SL value, not the 31SL_02/04/04F
        /// variants handled in OmegaType.
        /// </summary>
        public bool IsPCSSensor => RecordingBegin.Device.SensorType == P2K_SENSOR_TYPE.PCS_IMEC;
        private bool IsAjatSensor => RecordingBegin.Device.SensorType == P2K_SENSOR_TYPE.SENSOR_RAY_31SL;
        /// <summary>
        /// BWp counts when either the actual or the preselected program number is CPID_BWP.
        /// </summary>
        private bool IsBWp => RecordingBegin.Image.ProgramNr == P2K_EO_FCTID_TYPE.CPID_BWP || RecordingBegin.Image.PreselProgramNr == P2K_EO_FCTID_TYPE.CPID_BWP;

        /// <summary>
        /// Builds one reconstruction pipeline per pan output entry and hangs them all as leaves of
        /// a no-op collector block. The first entry gets an empty prefix and later ones get "B"
        /// plus their index, so three entries give "", "B1" and "B2" and their component names stay
        /// unique. With an empty PanOutput the list is empty, and All returns true for it.
        /// </summary>
        public IChainBlock CreateReconstructionSteps()
        {
            var collector = ConfigCreatorCommon.CreateNoOpBlock();
            var pipelines = new List<IChainBlock>();
            int index = 0;
            foreach (var panReco in DpConfig.PanOutput)
            {
                var localPrefix = (index >= 1) ? "B" + index : "";

                pipelines.Add(CreateReconstructionWithOutput(localPrefix, panReco));
                // checked makes an index overflow throw instead of wrapping round to a negative
                // prefix.
                index = checked(index + 1);
            }
            // The leaf flag passed to AppendLeafs is true only when every pipeline is itself a
            // leaf.
            var isAllPipelineLeafes = pipelines.All(c => c.IsLeaf);
            return collector.AppendLeafs(pipelines, isAllPipelineLeafes);
        }

        /// <summary>
        /// Picks the reconstruction component, then appends post-processing and attaches the
        /// storage sinks. The choice runs in order: service and program runs get a default
        /// shift-and-add, test runs get a test shift-and-add, APKP or non-autofocus runs get
        /// FFPanRCU, and the rest get the autofocus RCU.
        /// </summary>
        private IChainBlock CreateReconstructionWithOutput(string localPrefix, PanInformation panOutputInfo)
        {
            // A generic program number is replaced by the preselected one, the same rule that the
            // naming and default methods use.
            var programNr = RecordingBegin.Image.ProgramNr.IsGeneric() ? RecordingBegin.Image.PreselProgramNr : RecordingBegin.Image.ProgramNr;
            var isAF = IsAFProgram(panOutputInfo.AutoFocusEnabled, programNr);
            var pan = (IChainBlock)null;
            if (IsService)
            {
                pan = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<ShiftAndAdd2DRCUParameter, ShiftAndAdd2DRCU>(localPrefix + "ShiftNAdd", new ShiftAndAdd2DRCUParameter()));
            }
            else if(ProgramType == ProgramType.Test)
            {
                IComponentConfig revocationPanoramaConfig;
                // The double-shift test program uses a fixed 0.5f test configuration; other test
                // programs get one chosen from the sensor type.
                if (programNr == P2K_EO_FCTID_TYPE.CPID_PANO_TEST_SHIFT_DOUBLE_SHIFT)
                {
                    revocationPanoramaConfig = ConfigCreatorCommon
                        .CreateComponentConfig<ShiftAndAdd2DRCUParameter, ShiftAndAdd2DRCU>(localPrefix + "ShiftNAdd",
                            ShiftAndAdd2DRCUParameter.CreatePANTestConfiguration(0.5f));
                }
                else
                {
                    revocationPanoramaConfig = ConfigCreatorCommon
                        .CreateComponentConfig<ShiftAndAdd2DRCUParameter, ShiftAndAdd2DRCU>(localPrefix + "ShiftNAdd",
                            ShiftAndAdd2DRCUParameter.CreatePANTestConfiguration(RecordingBegin.Device.SensorType));
                }

                pan = new ChainBlock(revocationPanoramaConfig);
            }
            else if (IsAPKP || !isAF)
            {
                var revocationPanoramaConfig =
                    new FFPanRCUParameter(RecordingBegin.Device.SensorType, programNr, panOutputInfo);
                pan = new ChainBlock(ConfigCreatorCommon
                    .CreateComponentConfig<FFPanRCUParameter, FFPanRCU>(localPrefix + "rcu",
                        revocationPanoramaConfig));
            }
            else
            {
                var revocationPanoramaConfig =
                    new FFPanAutofocusRCUParameter(RecordingBegin.Device.SensorType, programNr, panOutputInfo);
                pan = new ChainBlock(ConfigCreatorCommon
                    .CreateComponentConfig<FFPanAutofocusRCUParameter, FFPanAutofocusRCU>(
                        localPrefix + "afrcu", revocationPanoramaConfig));

                // With pre-calc images on, the autofocus RCU and a plain RCU run side by side in a
                // diamond. The plain branch passes through the pre-calc gate, and both branches
                // meet at a barrier preset to prefer the autofocus result.
                if (panOutputInfo.WritePreCalcImages == PreCalcMode.On)
                {
                    var fallBackRevocationPanoramaConfig =
                        new FFPanRCUParameter(RecordingBegin.Device.SensorType, programNr, panOutputInfo);
                    IChainBlock fallBack = new ChainBlock(ConfigCreatorCommon
                        .CreateComponentConfig<FFPanRCUParameter, FFPanRCU>(localPrefix + "rcu",
                            fallBackRevocationPanoramaConfig));
                    IChainBlock afPassOrOld = ConfigCreatorCommon.CreatePreCalcGate(localPrefix);
                    fallBack = fallBack.Append(afPassOrOld);
                    var hatch = new BarrierParameter(BarrierPreset.PREFER_FFPANAFRCU);
                    var fallBackHatch = new ChainBlock(
                        ConfigCreatorCommon.CreateComponentConfig<BarrierParameter, Barrier>(localPrefix + "preferAF",
                            hatch));
                    // The plain RCU here gets the same "rcu" name as in the non-autofocus path,
                    // which is never built in the same pipeline.
                    pan = ConfigCreatorCommon.CreateNoOpBlock().DiamondAppend(fallBackHatch, false, new[] { pan, fallBack });
                }
            }

            var pano = CreatePostProcessingSteps(localPrefix, panOutputInfo);
            var current = pan.Append(pano);

            var inputs = CreateStorageSteps(localPrefix, panOutputInfo);
            // The storage sinks are attached as leaves at the end of the post-processed path.
            return current.AppendLeafs(inputs, true);
        }

        /// <summary>
        /// An explicit On or Off overrides the program number; Default, or any other value, falls
        /// back to the autofocus program list.
        /// </summary>
        private static bool IsAFProgram(AutoFocusMode autoFocusEnabled, P2K_EO_FCTID_TYPE programNr)
        {
            switch (autoFocusEnabled)
            {
                case AutoFocusMode.Default:
                    break;
                case AutoFocusMode.On:
                    return true;
                case AutoFocusMode.Off:
                    return false;
            }
            return IsAFProgram(programNr);
        }

        /// <summary>
        /// Six program values count as autofocus: the two Autofocus, the two BiteWings autofocus,
        /// BWp and BWpr. Any other program is not autofocus.
        /// </summary>
        private static bool IsAFProgram(P2K_EO_FCTID_TYPE programNr)
        {
            switch (programNr)
            {
                case P2K_EO_FCTID_TYPE.Autofocus:
                case P2K_EO_FCTID_TYPE.AutofocusRigid:
                case P2K_EO_FCTID_TYPE.BiteWingsAutofocus:
                case P2K_EO_FCTID_TYPE.BiteWingsAutofocusRigid:
                case P2K_EO_FCTID_TYPE.BWp:
                case P2K_EO_FCTID_TYPE.BWpr:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Chooses LUT parameters by program type. Service and program runs convert to ushort and
        /// scale only if required. APKP uses a 16-bit scaling variant on PCS sensors and 16-bit
        /// normalize on other sensors. All other runs build the LUT from the recording start data.
        /// </summary>
        private IChainBlock CreateLut(string prefix)
        {
            LUTFilterParameter lutParams;
            if (IsService)
            {
                lutParams = new LUTFilterParameter { LUTMode = LUTFilterParameter.LUTModeEnum.UshortConversionAndScalingOnlyIfRequired };
            }
            else if (IsAPKP)
            {
                if (IsPCSSensor)
                {
                    lutParams = LUTFilterParameter.Create16BitAndAndScalingOnlyIfRequired(false);
                }
                else
                {
                    lutParams = LUTFilterParameter.Create16BitNormalize(false, false);
                }
            }
            else
            {
                lutParams = new LUTFilterParameter(this.RecordingBegin);
            }
            var config = ConfigCreatorCommon.CreateComponentConfig<LUTFilterParameter, LUTCorrector>(
                prefix + "lut", lutParams);
            return new ChainBlock(config);
        }

        private bool IsAPKP => this.ProgramType == ProgramType.Apkp;

        /// <summary>
        /// Covers both the Program and Service types; GetChainNameRecoPart checks
        /// ProgramType.Service alone.
        /// </summary>
        private bool IsService => this.ProgramType == ProgramType.Program || this.ProgramType == ProgramType.Service;


        /// <summary>
        /// Uses the raw ProgramNr rather than the preselected fallback, and also needs a matching
        /// sequence ID.
        /// </summary>
        private bool IsSevenPointCalibration => this.ProgramNr == P2K_EO_FCTID_TYPE.CPID_CALIBRATION_SERIES &&
                                                this.SequenceId == 9700L;

        private P2K_EO_FCTID_TYPE ProgramNr => this.RecordingBegin.Image.ProgramNr;

        private long SequenceId => this.RecordingBegin.Image.SequenceID;

        public IList<IChainBlock> CreateStorageSteps()
        {
            // Like the post-processing overload, this uses only the first pan output entry with an
            // empty prefix.
            return CreateStorageSteps(string.Empty, DpConfig.PanOutput.FirstOrDefault());
        }

        /// <summary>
        /// Returns the sinks for one pan output. storeMode starts as PostProc_Out and becomes
        /// APKP_RESULT for APKP runs. Because the check comes last, Test_Result then overrides it
        /// for service, program and test runs.
        /// </summary>
        private IList<IChainBlock> CreateStorageSteps(string localPrefix, PanInformation panInfo)
        {
            var retList = new List<IChainBlock>();
            if (IsService)
            {
                retList.Add(ConfigCreatorCommon.CreateMetaDataSink(localPrefix ?? "", DataObjectResultType.PreProc_In));
            }

            var storeMode = DataObjectResultType.PostProc_Out;
            if (IsAPKP)
            {
                storeMode = DataObjectResultType.APKP_RESULT;
            }
            if (IsService || ProgramType == ProgramType.Test)
            {
                storeMode = DataObjectResultType.Test_Result;
            }

            var dataContainer = ConfigCreatorCommon.CreateImageContainerDataSink(localPrefix + "Pan");
            var tiffFile = ConfigCreatorCommon.CreateTiffWriterBlock(localPrefix + "PanOut", storeMode, panInfo.BaseName);

            // When pre-calc images are present, the normal image sinks sit behind an inverted
            // IsPreCalc gate so pre-calc data does not land in them. The layer and angle data each
            // get a gated multi-frame SIM writer.
            if (panInfo.WritePreCalcImages == PreCalcMode.On)
            {
                var degenerateGate = new GateParameter(GateParameter.GateType.OPGPRECALC_GATE) { Inverted = true };
                IChainBlock opgAgate = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<GateParameter, Gate>(localPrefix + "opgImageGate", degenerateGate));
                opgAgate = opgAgate.AppendLeafs(new[] { dataContainer, tiffFile }, true);

                //Write PreCalc Layer only when needed
                var preCalcLayerGate = new GateParameter(GateParameter.GateType.OPGPRECALCLAYER_GATE);
                var preCalcLayerComponent = ConfigCreatorCommon.CreateComponentConfig<GateParameter, Gate>(localPrefix + "preCalcLayerGate", preCalcLayerGate);
                var preCalcLayerSink = new SIMWriterDataSinkParameter(300, DataObjectResultType.PRECALC_LAYER, ImageStorageMode.MULTIFRAME);
                var preCalcLayerOut = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<SIMWriterDataSinkParameter, SIMWriterDataSink>(localPrefix + "layerOut", preCalcLayerSink), true);
                var preCalcLayerOpg = preCalcLayerOut.Prepend(preCalcLayerComponent);

                //Write PreCalc Angle only when needed
                var preCalcAngleGate = new GateParameter(GateParameter.GateType.OPGPRECALCANGLE_GATE);
                var preCalcAngleComponent = ConfigCreatorCommon.CreateComponentConfig<GateParameter, Gate>(localPrefix + "preCalcAngleGate", preCalcAngleGate);
                var preCalcAngleSink = new SIMWriterDataSinkParameter(300, DataObjectResultType.PRECALC_ANGLES, ImageStorageMode.MULTIFRAME);
                var preCalcAngleOut = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<SIMWriterDataSinkParameter, SIMWriterDataSink>(localPrefix + "angleOut", preCalcAngleSink), true);
                var preCalcAngleOpg = preCalcAngleOut.Prepend(preCalcAngleComponent);

                // The list order is the layer writer, the angle writer, then the gated normal
                // sinks.
                retList.Add(preCalcLayerOpg);
                retList.Add(preCalcAngleOpg);
                retList.Add(opgAgate);
            }
            else
            {
                retList.Add(dataContainer);
                retList.Add(tiffFile);
            }

            // DICOM output is added only for a mode other than Default and Off, written
            // single-frame under the pan output's base name.
            if (panInfo.CreateDICOM != DicomMode.Default && panInfo.CreateDICOM != DicomMode.Off)
            {
                var dicom = new DICOMDataSinkParameter(panInfo.BaseName, ImageStorageMode.SINGLEFRAME);
                var dicomOut = ConfigCreatorCommon.CreateComponentConfig<DICOMDataSinkParameter, DICOMDataSink>(localPrefix + "dcmOut", dicom);
                retList.Add(new ChainBlock(dicomOut, true));
            }

            return retList;
        }

        /// <summary>
        /// Service runs are named "Calibration" whatever the settings, but Program-type runs are
        /// not. Otherwise the name is "PanAF" when any pan output resolves to autofocus, and "Pan"
        /// when none does, which includes an empty PanOutput.
        /// </summary>
        public string GetChainNameRecoPart()
        {
            var programNr = RecordingBegin.Image.ProgramNr.IsGeneric()
                ? RecordingBegin.Image.PreselProgramNr
                : RecordingBegin.Image.ProgramNr;

            // Calibration is special, drop all other information!
            if (ProgramType == ProgramType.Service)
            {
                return "Calibration";
            }
            // Each entry's own AutoFocusEnabled is tested against the shared program number.
            if (!DpConfig.PanOutput.Any(panInfo => IsAFProgram(panInfo.AutoFocusEnabled, programNr)))
            {
                return "Pan";
            }
            return "PanAF";
        }

        /// <summary>
        /// Collects name suffixes in a fixed order: APKP, BWPlus, the service and test parts, DCM,
        /// then PreCalc. Example: a Test run of CPID_PANO_TEST_SHIFT on a PCS_IMEC sensor, with no
        /// DICOM and no pre-calc, gives ShiftAndAdd followed by Shift30.
        /// </summary>
        public IEnumerable<string> GetChainNameAdditionalParts()
        {
            var programNr = RecordingBegin.Image.ProgramNr.IsGeneric()
                ? RecordingBegin.Image.PreselProgramNr
                : RecordingBegin.Image.ProgramNr;
            var result = new List<string>();
            if (IsAPKP)
            {
                result.Add("APKP");
            }

            if (IsBWp)
            {
                result.Add("BWPlus");
            }

            if (IsService || ProgramType == ProgramType.Test)
            {
                result.Add("ShiftAndAdd");
                switch (programNr)
                {
                    case P2K_EO_FCTID_TYPE.CPID_PANO_TEST_SHIFT_DIAPHRAGM:
                        result.Add("DiaphragmShiftCoarse");
                        break;
                    case P2K_EO_FCTID_TYPE.CPID_PANO_TEST_SHIFT_DIAPHRAGM_REFINE:
                        result.Add("DiaphragmShiftFine");
                        break;
                    case P2K_EO_FCTID_TYPE.CPID_PANO_TEST_WIDTH_DIAPHRAGM:
                        result.Add("DiaphragmWidthCoarse");
                        break;
                    case P2K_EO_FCTID_TYPE.CPID_PANO_TEST_WIDTH_DIAPHRAGM_REFINE:
                        result.Add("DiaphragmWidthFine");
                        break;
                    case P2K_EO_FCTID_TYPE.CPID_PANO_TEST_SHIFT_SENSOR:
                        result.Add("SensorCoarse");
                        break;
                    case P2K_EO_FCTID_TYPE.CPID_PANO_TEST_SHIFT_SENSOR_REFINE:
                        result.Add("SensorFine");
                        break;
                    case P2K_EO_FCTID_TYPE.CPID_PANO_TEST_SHIFT_SENSOR_SYMMETRY:
                        result.Add("Symetry");
                        break;
                    case P2K_EO_FCTID_TYPE.CPID_CALIBRATION_SERIES:
                        result.Add("DoseFilter");
                        break;
                    case P2K_EO_FCTID_TYPE.CPID_DOSE_FINDING_SERIES:
                        result.Add("DoseSeries");
                        break;
                    case P2K_EO_FCTID_TYPE.CPID_PANO_TEST_SHIFT:
                        // The shift suffix depends on the sensor: plain 31SL gives Shift32,
                        // PCS_IMEC gives Shift30, and any other sensor gives Shift24.
                        if(IsAjatSensor)
                            result.Add("Shift32");
                        else if(IsPCSSensor)
                            result.Add("Shift30");
                        else
                            result.Add("Shift24");
                        break;
                    case P2K_EO_FCTID_TYPE.CPID_PANO_TEST_SHIFT_DOUBLE_SHIFT:
                        result.Add("Shift05");
                        break;
                    case P2K_EO_FCTID_TYPE.CPID_PANO_SEGMENT_DEMOSAIK:
                    case P2K_EO_FCTID_TYPE.CPID_PANO_SCHNITTBILD:
                    case P2K_EO_FCTID_TYPE.CPID_PANO_SEGMENT:
                    case P2K_EO_FCTID_TYPE.CPID_PANO_GROBSCHNITT:
                        // Segment and section programs replace ShiftAndAdd, which was added just
                        // above, with 2D and 1x1.
                        result.Remove("ShiftAndAdd");
                        result.Add("2D");
                        result.Add("1x1");
                        break;
                    default:
                        // Any unlisted program number gets the Justage suffix.
                        result.Add("Justage");
                        break;

                }
            }

            // DCM and PreCalc are added when at least one pan output needs them, using the same
            // tests as CreateStorageSteps.
            if (DpConfig.PanOutput.Any(panInfo => panInfo.CreateDICOM != DicomMode.Default && panInfo.CreateDICOM != DicomMode.Off))
            {
                result.Add("DCM");
            }

            if (DpConfig.PanOutput.Any(panInfo => panInfo.WritePreCalcImages == PreCalcMode.On))
            {
                result.Add("PreCalc");
            }

            return result;
        }
        #endregion


        /// <summary>
        /// Autofocus is On exactly when the program number is in the autofocus list, taking the
        /// preselected number when the actual one is generic.
        /// </summary>
        public static AutoFocusMode ResolveDefaultAutofocus(RecordingBeginV2 recordingBegin)
        {
            var programNr = recordingBegin.Image.ProgramNr.IsGeneric()
                ? recordingBegin.Image.PreselProgramNr
                : recordingBegin.Image.ProgramNr;
            if (IsAFProgram(programNr))
            {
                return AutoFocusMode.On;
            }
            return AutoFocusMode.Off;
        }

        /// <summary>
        /// Clinical Pano defaults to the filtered Omega, APKP to the original. Service, program,
        /// calibration, test and unlisted types default to off.
        /// </summary>
        public static OmegaMode ResolveDefaultOmega(ProgramType progType)
        {
            switch (progType)
            {
                case ProgramType.Program:
                case ProgramType.Service:
                case ProgramType.Sided:
                case ProgramType.Test:
                    return OmegaMode.Off;
                case ProgramType.Apkp:
                    return OmegaMode.OmegaOnOriginal;
                case ProgramType.Unknown:
                    return OmegaMode.OmegaOnFiltered;
                default:
                    return OmegaMode.Off;
            }
        }

        /// <summary>
        /// Returns Off for every program type; the parameter is not read.
        /// </summary>
        public static GapImageMode ResolveDefaultGapImageMode(ProgramType progType)
        {
            return GapImageMode.Off;
        }

        /// <summary>
        /// Replaces each field left at Default with a concrete value and keeps explicit settings as
        /// given. The program type is derived from recordingBegin in the same way the constructor
        /// derives it.
        /// </summary>
        public static PanInformation ResolveDefaultPanOutput(PanInformation input,
            RecordingBeginV2 recordingBegin)
        {
            // PoC implementation: Check if a value is set
            // Otherwise provide sane config values
            var result = input;
            var programType = ConfigCreatorCommon.IdentifyProgram(recordingBegin.Image);
            if (result.AutoFocusEnabled == AutoFocusMode.Default)
            {
                // Only Unknown-type runs take autofocus from the program number; for example, an
                // Unknown run of BWpr resolves to On, while any Apkp run resolves to Off.
                if (programType == ProgramType.Unknown)
                {
                    result.AutoFocusEnabled = ResolveDefaultAutofocus(recordingBegin);
                }
                else
                {
                    result.AutoFocusEnabled = AutoFocusMode.Off;
                }
            }

            if (result.ReconstructionMode == ReconstructionMode.Default)
            {
                // Apkp and Unknown runs resolve to PatientScan; every other type resolves to
                // TechnicalScan.
                switch (programType)
                {
                    case ProgramType.Apkp:
                    case ProgramType.Unknown:
                        result.ReconstructionMode = ReconstructionMode.PatientScan;
                        break;
                    default:
                        result.ReconstructionMode = ReconstructionMode.TechnicalScan;
                        break;
                }
            }

            if (result.ApplyGapCorrection == GapCorrectionMode.Default)
            {
                // Gap correction defaults On only for the plain SENSOR_RAY_31SL type, the same
                // test as IsAjatSensor.
                if (recordingBegin.Device.SensorType == P2K_SENSOR_TYPE.SENSOR_RAY_31SL)
                    result.ApplyGapCorrection = GapCorrectionMode.On;
                else
                    result.ApplyGapCorrection = GapCorrectionMode.Off;
            }

            if (result.WriteGapMask == GapImageMode.Default)
            {
                result.WriteGapMask = ResolveDefaultGapImageMode(programType);
            }

            if (result.WritePreCalcImages == PreCalcMode.Default)
            {
                // Special case BWplus
                var bwp = recordingBegin.Image.ProgramNr == P2K_EO_FCTID_TYPE.CPID_BWP ||
                                 recordingBegin.Image.PreselProgramNr == P2K_EO_FCTID_TYPE.CPID_BWP;
                if (bwp)
                {
                    result.WritePreCalcImages = PreCalcMode.On;
                }
                else
                {
                    result.WritePreCalcImages = PreCalcMode.Off;
                }
            }

            if (result.WritePrePostProcImage == PrePostProcMode.Default)
            {
                // With FileIn_FileOut, resolved configs write the Omega input TIFF whenever Omega
                // is not skipped.
                result.WritePrePostProcImage = PrePostProcMode.FileIn_FileOut;
            }
            if (result.OmegaMode == OmegaMode.Default)
            {
                // Program types that resolve to Off make the chain skip the Omega step entirely.
                result.OmegaMode = ResolveDefaultOmega(programType);
            }

            if (result.CreateDICOM == DicomMode.Default)
            {
                result.CreateDICOM = DicomMode.Off;
            }

            return result;
        }

        /// <summary>
        /// Resolves every entry in order. An empty PanOutput yields a single entry built from
        /// default(PanInformation), so the returned list always holds at least one entry.
        /// </summary>
        public static List<PanInformation> ResolveDefaultPanOutput(DataProcessingConfiguration dpconfig, RecordingBeginV2 recordingBegin)
        {
            var result = new List<PanInformation>();

            // Support empty initialization
            if (dpconfig.PanOutput.Any())
            {
                for(var index = 0;index < dpconfig.PanOutput.Count; index++)
                {
                    result.Add(ResolveDefaultPanOutput(dpconfig.PanOutput[index], recordingBegin));

                }
            }
            else
            {
                result.Add(ResolveDefaultPanOutput(default(PanInformation), recordingBegin));
            }

            return result;
        }
    }
}
