/*
 * Builds a data processing chain and its file name from a recording's begin record, processing
 * configuration and system options. It is exported through MEF as IDPConfigCreator, with a new
 * instance per import. Each public entry point first resolves defaults on a deserialized copy of
 * the processing configuration. It then picks either a sensor-only chain or the standard chain
 * with optional reconstruction, depending on the identified program type. GetChainName derives the
 * name from the same sensor and reconstruction configuration objects, and GetOrder packages the
 * chain XML with that name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DataProcessing.Tools.ChainConfigCreator
{
    [Export(typeof(IDPConfigCreator))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ConfigCreator : IDPConfigCreator
    {
        private readonly ILogger _logger = new Logger("GetChainConfiguration");

        /// <summary>
        /// The chain topology depends on the program type: Sided always gets the sensor-only chain,
        /// the adjust programs get it only in the cases tested below, and every other type gets the
        /// standard chain.
        /// </summary>
        public IChainConfig GetChainConfiguration(RecordingBeginV2 recordingBeginV2, DataProcessingConfiguration dpConfig, SystemOptions systemOptions)
        {
            if (recordingBeginV2 == null)
            {
                _logger.Error("RecordingBegin is null");
            }

            if (dpConfig == null)
            {
                _logger.Error("DataProcessingConfiguration is null");
            }

            var progType = ConfigCreatorCommon.IdentifyProgram(recordingBeginV2.Image);
            var dpConfigResolved = ResolveDefaults(dpConfig, recordingBeginV2);
            _logger.Info($"Resolved dpConfig defaults, building Chain for programType {progType}");
            IChainBlock sensorProcessing;
            switch (progType)
            {
                case ProgramType.Sided:
                    sensorProcessing = CreateSensorSpecificChainBlock(recordingBeginV2, dpConfigResolved, systemOptions, progType);
                    break;
                case ProgramType.AdjustPan:
                case ProgramType.AdjustCeph:
                    // Continuous PRM recordings and AEC measurements stay sensor-only for both
                    // adjust programs. A continuous PRM recording is detected by comparing the
                    // recording kind against the sum of the CONTINUOUS and eContinuousPRM values.
                    if (((int)recordingBeginV2.Image.RecordingKind == (int)RECORDING_KIND_TYPE.CONTINUOUS + (int)EApplicationMode.eContinuousPRM) ||
                        ((int)recordingBeginV2.Image.ProgramNr == (int)EO_FCTID_TYPE.AEC_MEASUREMENT))
                    {
                        sensorProcessing = CreateSensorSpecificChainBlock(recordingBeginV2, dpConfigResolved, systemOptions, progType);
                    }
                    else
                    {
                        // Otherwise only AdjustPan on an IsHPKFlatPanel sensor or on the FDX3643
                        // 12-pack sensor stays sensor-only, and AdjustCeph here always falls back
                        // to the standard chain.
                        if ((progType == ProgramType.AdjustPan && (IsHPKFlatPanel(recordingBeginV2.Device) || recordingBeginV2.Device.SensorType == P2K_SENSOR_TYPE.P2K_SENSOR_FDX3643_VETY_12_PACK)))
                        {
                            sensorProcessing = CreateSensorSpecificChainBlock(recordingBeginV2, dpConfigResolved, systemOptions, progType);
                        }
                        else
                        {
                            sensorProcessing = CreateStandardChainBlock(recordingBeginV2, dpConfigResolved, systemOptions);
                        }
                    }
                    break;
                default:
                    sensorProcessing = CreateStandardChainBlock(recordingBeginV2, dpConfigResolved, systemOptions);
                    break;
            }

            // The name is computed from the unresolved dpConfig, and GetChainName resolves the
            // defaults again itself, so the name and the chain rest on the same resolved settings.
            var chainName = GetChainName(recordingBeginV2, dpConfig, systemOptions);
            _logger.Info("Building chain for chainconfig with name " + chainName);
            return new ChainConfig.ChainConfig(sensorProcessing.EntryComponent, chainName);
        }

        /// <summary>
        /// Builds the full chain first, then derives the name again for the order, which carries
        /// the chain's XML text.
        /// </summary>
        public IDPOrder GetOrder(RecordingBeginV2 recordingBeginV2, DataProcessingConfiguration dpConfig, SystemOptions sysOpts)
        {
            var config = GetChainConfiguration(recordingBeginV2, dpConfig, sysOpts);

            return new DPOrder(GetChainName(recordingBeginV2, dpConfig, sysOpts), config.XMLString, false);
        }

        /// <summary>
        /// Puts the reorder steps first, followed by sensor processing. Without reconstruction, the
        /// image storage steps become leaves. With reconstruction, requested reconstruction outputs
        /// end the chain at storage plus the reconstruction block; otherwise post-processing and
        /// its storage steps are added.
        /// </summary>
        private IChainBlock CreateStandardChainBlock(RecordingBeginV2 recordingBeginV2, DataProcessingConfiguration dpConfig, SystemOptions systemOptions)
        {
            var sensorConfig = DPConfigCreatorFactory.CreateSensorConfiguration(recordingBeginV2, dpConfig, systemOptions);
            var reorderSteps = sensorConfig.CreateReorderSteps();
            var sensorProcessing = sensorConfig.CreateProcessingSteps();
            var imageStorage = new List<IChainBlock>();
            imageStorage.AddRange(sensorConfig.CreateImageStorageSteps());

            var preRco = reorderSteps.Append(sensorProcessing);

            // Without reconstruction the chain ends after sensor processing, with the image
            // storage steps as leaves.
            if (!dpConfig.ApplyReconstruction)
            {
                return preRco.AppendLeafs(imageStorage);
            }

            var recoConfig = DPConfigCreatorFactory.CreateRecoConfiguration(recordingBeginV2, dpConfig, systemOptions);
            var recoSteps = recoConfig.CreateReconstructionSteps();
            var recoRcu = recoSteps;

            // Image storage and the reconstruction block serve together either as the leaves or as
            // the parallel branch of the diamond below.
            var recoStorage = imageStorage.Concat(new[] { recoRcu });
            // For 3D reconstruction, a non-empty VolumeOutput ends the chain here; for other
            // reconstruction types, a non-empty PanOutput or TdiOutput does. For example, a 2D
            // reconstruction with one pan output returns in this branch and never creates
            // post-processing steps.
            if (recoConfig is DPRecoConfig_3D)
            {
                if (dpConfig.VolumeOutput.Any())
                {
                    return preRco.AppendLeafs(recoStorage);
                }
            }
            else
            {
                if (dpConfig.PanOutput.Any() || dpConfig.TdiOutput.Any())
                {
                    return preRco.AppendLeafs(recoStorage);
                }
            }

            var postRco = recoConfig.CreatePostProcessingSteps();
            var postStorage = recoConfig.CreateStorageSteps();

            // A missing post-processing block is replaced by a no-op block, so DiamondAppend still
            // receives a branch.
            if (postRco == null)
            {
                postRco = ConfigCreatorCommon.CreateNoOpBlock();
            }

            // Post-processing and the reconstruction storage leaves are attached after preRco
            // through DiamondAppend, and the post-processing storage steps hang as leaves on the
            // result.
            return preRco.DiamondAppend(postRco, false, recoStorage)
                .AppendLeafs(postStorage);
        }



        /// <summary>
        /// Builds the same reorder, sensor processing and image storage sequence as the standard
        /// path, but never adds reconstruction, whatever ApplyReconstruction says.
        /// </summary>
        private IChainBlock CreateSensorSpecificChainBlock(RecordingBeginV2 recordingBeginV2, DataProcessingConfiguration dpConfig, SystemOptions systemOptions, ProgramType progType)
        {
            var sensorConfig = DPConfigCreatorFactory.CreateSensorConfiguration(recordingBeginV2, dpConfig, systemOptions);
            var reorderSteps = sensorConfig.CreateReorderSteps();
            var sensorProcessing = sensorConfig.CreateProcessingSteps();
            var imageStorage = sensorConfig.CreateImageStorageSteps();
            
            return reorderSteps
                .Append(sensorProcessing)
                .AppendLeafs(imageStorage);
        }

        /// <summary>
        /// Joins the parts with underscores and appends .xml, in this order: sensor part, program
        /// part, reconstruction part or NoRCU, additional sensor parts, additional reconstruction
        /// parts, and corr when the resolved mode is CorrFactors. For example, sensor part S with
        /// an AdjustCeph program, no reconstruction, no additional parts and a DARK recording whose
        /// mode was Default gives S_Test_NoRCU_corr.xml.
        /// </summary>
        public string GetChainName(RecordingBeginV2 recordingBeginV2, DataProcessingConfiguration dpConfig, SystemOptions systemOptions)
        {
            var dpConfigCopy = ResolveDefaults(dpConfig, recordingBeginV2);

            var sensorConfigType = DPConfigCreatorFactory.CreateSensorConfiguration(recordingBeginV2, dpConfigCopy, systemOptions);
            // ResolveDefaults does not change ApplyReconstruction, so reading the flag from the
            // original configuration matches the copy.
            var recoConfigType = dpConfig.ApplyReconstruction ? DPConfigCreatorFactory.CreateRecoConfiguration(recordingBeginV2, dpConfigCopy, systemOptions) : null;

            var chainNameParts = new List<string> { sensorConfigType.GetChainNameSensorPart(), GetChainNameProgramPart(recordingBeginV2.Image) };
            if (recoConfigType != null)
            {
                chainNameParts.Add(recoConfigType.GetChainNameRecoPart());
            }
            else
            {
                chainNameParts.Add("NoRCU");
            }
            chainNameParts.AddRange(sensorConfigType.GetChainNameAdditionalParts());
            if(recoConfigType != null)
            {
                chainNameParts.AddRange(recoConfigType.GetChainNameAdditionalParts());
            }
            
            if (dpConfigCopy.CorrOutputMode == CorrOutputMode.CorrFactors)
            {
                chainNameParts.Add("corr");
            }

            return string.Join("_", chainNameParts) + ".xml";
        }

        /// <summary>
        /// Maps the identified program type to the program segment of the name; Unknown and any
        /// other unlisted types count as Patient.
        /// </summary>
        private static string GetChainNameProgramPart(RecordingBeginV2.ImageType imageProgram)
        {
            var programType = ConfigCreatorCommon.IdentifyProgram(imageProgram);
            switch (programType)
            {
                case ProgramType.AdjustCeph:
                    return "Test";
                case ProgramType.FServicePC:
                    return "QC";
                case ProgramType.Sided:
                case ProgramType.Intraoral:
                case ProgramType.AdjustPan:
                case ProgramType.AdjustSingleShot:
                    return "Service";
                default:
                    return "Patient";
            }
        }

        /// <summary>
        /// True when either the executed or the preselected program number is CEPH_BITEWING.
        /// </summary>
        private bool IsBWp(RecordingBeginV2.ImageType image)
        {
            return image.ProgramNr == P2K_EO_FCTID_TYPE.CEPH_BITEWING ||
                   image.PreselProgramNr == P2K_EO_FCTID_TYPE.CEPH_BITEWING;
        }

        /// <summary>
        /// The range test relies on the numeric order of the P2K_SENSOR_TYPE values and includes
        /// both ends, P2K_SENSOR_UDWR and P2K_SENSOR_TEST_UDW.
        /// </summary>
        private bool IsHPKFlatPanel(RecordingBeginV2.DeviceType deviceType)
        {
            var sensorType = deviceType.SensorType;
            return sensorType == P2K_SENSOR_TYPE.P2K_SENSOR_FD646_PACK3108 ||
                   (sensorType >= P2K_SENSOR_TYPE.P2K_SENSOR_UDWR &&
                    sensorType <= P2K_SENSOR_TYPE.P2K_SENSOR_TEST_UDW);
        }

        /// <summary>
        /// Works on an instance deserialized from dpconfig's XML. It fills the defaults that the
        /// chain builders and the name rely on: the correction output mode, a fallback projection
        /// output, and the volume, pan and TDI outputs.
        /// </summary>
        private DataProcessingConfiguration ResolveDefaults(DataProcessingConfiguration dpconfig, RecordingBeginV2 recordingBegin)
        {
            var dpConfigCopy =
                XmlHelper<DataProcessingConfiguration>.DeserializeFromXml(
                    XmlHelper<DataProcessingConfiguration>.SerializeToXml(dpconfig));

            var progType = ConfigCreatorCommon.IdentifyProgram(recordingBegin.Image);
            // Only a Default mode is replaced. DARK recordings get CorrFactors for any program
            // type. Otherwise the adjust, intraoral and FServicePC programs get PreCorrFactors for
            // AEC measurement and CorrFactors for anything else, while the remaining types get
            // CorrFactors only for MAG_ARTIFACT_PAN and PreCorrFactors otherwise.
            if (dpConfigCopy.CorrOutputMode == CorrOutputMode.Default)
            {
                if ((int)recordingBegin.Image.RecordingKind == (int)RECORDING_KIND_TYPE.DARK)
                {
                    dpConfigCopy.CorrOutputMode = CorrOutputMode.CorrFactors;
                }
                else
                {
                    switch (progType)
                    {
                        case ProgramType.Intraoral:
                        case ProgramType.AdjustPan:
                        case ProgramType.AdjustSingleShot:
                        case ProgramType.AdjustCeph:
                        case ProgramType.FServicePC:
                            if ((int)recordingBegin.Image.ProgramNr == (int)EO_FCTID_TYPE.AEC_MEASUREMENT)
                            {
                                dpConfigCopy.CorrOutputMode = CorrOutputMode.PreCorrFactors;
                            }
                            else
                            {
                                dpConfigCopy.CorrOutputMode = CorrOutputMode.CorrFactors;
                            }
                            break;
                        default:
                            if ((int)recordingBegin.Image.ProgramNr == (int)EO_FCTID_TYPE.MAG_ARTIFACT_PAN)
                            {
                                dpConfigCopy.CorrOutputMode = CorrOutputMode.CorrFactors;
                            }
                            else
                            {
                                dpConfigCopy.CorrOutputMode = CorrOutputMode.PreCorrFactors;
                            }
                            break;
                    }
                }
            }

            // With reconstruction off and no projection output requested, one correction frame at
            // index 0 is added, so the chain still has a projection output.
            if (!dpConfigCopy.ApplyReconstruction && !dpConfigCopy.ProjectionOutput.Any())
            {
                dpConfigCopy.ProjectionOutput.Add(new ProjectionInformation { FrameType = FrameType.Correction, Index = 0 });
            }

            // Other program types keep whatever VolumeOutput the copied configuration already had.
            if (progType == ProgramType.Unknown || progType == ProgramType.FServicePC)
            {
                // Output defaults are resolved from the original settings, not from the partly
                // resolved copy. Volume output is only resolved for treatment (patient) and QC programs.
                dpConfigCopy.VolumeOutput = DPRecoConfig_3D.ResolveDefaultVolumeOutput(dpconfig, recordingBegin);
            }
            // Pan and TDI outputs are replaced for every program type, again resolved from the
            // original dpconfig.
            dpConfigCopy.PanOutput = DPRecoConfig_2D.ResolveDefaultPanOutput(dpconfig, recordingBegin);
            dpConfigCopy.TdiOutput = DPRecoConfig_CEPH.ResolveDefaultTdiOutput(dpconfig, recordingBegin);

            return dpConfigCopy;

        }
    }
}
