/*
 * Builds the acquisition-server configuration for one quality-check shot from a
 * QualityCheckDefinition and a Device. The configuration holds kV, mA and pulse-width
 * preselections, device options, a sequence ID and, for shots that are processed, a
 * data-processing configuration. GetExposureInformation is the only public member. It routes by
 * acquisition type to dose, collimator, 2D image or volume handlers, and these route further by QA
 * definition, modality and device type. Most handlers create a fresh DeviceProgram through
 * InitializeDeviceProgram, fill it with the Apply… helpers, and wrap it together with the
 * serialized definition in CreateAcqSrvConfiguration. Combinations the code does not support throw
 * ArgumentOutOfRangeException or NotImplementedException.
 */
using System;
using System.Collections.Generic;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.Acquisition.Common.Defines.Order.OrderParams;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;
using Evvovik.Phobos.Common.Serialization;
using Evvovik.Phobos.DPInformation.Extensions;
using Evvovik.Phobos.DPInformation.Logging;
using Evvovik.Phobos.DPInformation.Types;

namespace Evvovik.Phobos.DPInformation
{
    /// <summary>
    /// The only state is the static logger, so instances hold nothing between calls and every call
    /// builds new configuration objects from its two arguments.
    /// </summary>
    public class InformationalModule : IInformationalModule
    {
        /// <summary>
        /// One logger is shared by all instances of the class; GetExposureInformation uses it to
        /// record each request and the branch it takes.
        /// </summary>
        private static readonly ILog Logger = LogProvider.For<InformationalModule>();

        /// <summary>
        /// Entry point. It picks a handler from the definition's AcquisitionType alone; QA
        /// definition, modality, volume size and device type are checked further down, so an
        /// unsupported combination surfaces as an exception from a nested handler rather than here.
        /// </summary>
        public AcqSrvConfiguration GetExposureInformation(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            Logger.Info("Getting exposure information for {definition} and device:\n  {device}", qualityCheckDefinition, device);

            // Plain Volume, Panorama and Cephalogram acquisitions are grouped with the Dose_*
            // types, so they are all built by the dose handlers rather than the image or volume
            // handlers.
            switch (qualityCheckDefinition.AcquisitionType)
            {
                case AcquisitionType.Volume:
                case AcquisitionType.Panorama:
                case AcquisitionType.Cephalogram:
                case AcquisitionType.Dose_low_kVmA:
                case AcquisitionType.Dose_high_kVmA:
                case AcquisitionType.Dose_voltage:
                case AcquisitionType.Dose_DAP_smallFoV_child:
                case AcquisitionType.Dose_DAP_smallFoV_adult:
                    Logger.Debug("Getting dose exposure params");
                    return GetDoseExposureInformation(qualityCheckDefinition, device);
                // Collimator shots are routed only by modality and QA definition; within 3D, the
                // Variant field then decides between calibration and a normal collimator shot.
                case AcquisitionType.Collimator:
                    Logger.Debug("Getting collimator params");
                    return GetCollimatorExposureInformation(qualityCheckDefinition, device);
                // 2D image-quality shots are served only for PAN and CEPH modalities; a 3D
                // definition with one of these types throws NotImplementedException in
                // GetImageExposureInformation.
                case AcquisitionType.Image_Resolution:
                case AcquisitionType.ImageContrast:
                case AcquisitionType.ImageHomogeneity:
                    Logger.Debug("Getting 2d exposure params");
                    return GetImageExposureInformation(qualityCheckDefinition, device);
                // Volume image-quality shots are split by QA definition, and each QA branch has
                // its own projection offset and volume format.
                case AcquisitionType.Volume_Resolution:
                case AcquisitionType.VolumeContrast:
                case AcquisitionType.VolumeHomogeneity:
                    Logger.Debug("Getting volume exposure params");
                    return GetVolumeExposureInformation(qualityCheckDefinition, device);
                default:
                    // Any AcquisitionType not listed above ends here, with an exception that has
                    // no parameter name or message.
                    throw new ArgumentOutOfRangeException();
            }
        }

        #region private void functions

        /// <summary>
        /// CFR dose shots reuse the Evvovik dose settings unchanged. Any CFR-specific dose value
        /// would have to be split out here.
        /// </summary>
        private AcqSrvConfiguration GetCfrDoseExposure(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            // Because this only delegates, CFR dose requests inherit the Evvovik rules: only the
            // 3D modality is accepted, and pan or ceph definitions throw
            // ArgumentOutOfRangeException.
            return GetEvvovikDoseExposure(qualityCheckDefinition, device);
        }

        /// <summary>
        /// Creates CFR specific exposure and processing information for 3D acquisition with dataProcessing.
        /// </summary>
        /// <returns>Complete 3D exposure and processing information.</returns>
        private AcqSrvConfiguration CreateCfrExposureInformation(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            // Full-size volumes are handled differently in two places below: they select the
            // FullSize sequence ID and beam options, and they switch on CBAR and a projection
            // offset of 17 in the data processing.
            var isFullScan = qualityCheckDefinition.VolumeSize == VolumeSize.FullSize;
            // The pulse width is fixed at 160 for every volume size here, unlike the DIN and HPA
            // volume builders, which use 200 for full size and 250 otherwise.
            const int PW = 160;
            // The program type comes from the definition's modality, while the sensor technology
            // is always the device's 3D one, so a non-3D definition would produce a PAN or CEPH
            // program carrying 3D technology.
            var deviceProgram = InitializeDeviceProgram(qualityCheckDefinition.Modality);
            deviceProgram.Technology = device.GetSensorTechnology3D();

            // ApplyCurrentParameters scales kV and mA by 100, so this stores 8500 for the high
            // voltage, 700 for the current and 160 for the pulse width.
            ApplyCurrentParameters(ref deviceProgram, new CurrentParameters { KiloVolt = 85, MilliAmpere = 7, PulseWidth = PW });

            // These three options are common to every volume size; the size-specific slit, beam
            // and magnification options are added by the switch below.
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTIONMODE_HIGH);
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FOCUS_SMALL);
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_COPPER_FILTER);

            // Each supported size pairs a sequence ID with its options: Small1X4 uses 59600 with
            // Head slit, low beam and MAG3; Small3X4 uses 59601 with Maxi slit, low beam and MAG3;
            // FullSize uses 59602 with Signo slit, middle beam and MAG4.
            switch (qualityCheckDefinition.VolumeSize)
            {
                case VolumeSize.Small1X4:
                {
                    ApplySequenceIdParameters(ref deviceProgram, 59600);
                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Head);
                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_LOW);
                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG3);
                    break;
                }
                case VolumeSize.Small3X4:
                {
                    ApplySequenceIdParameters(ref deviceProgram, 59601);
                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Maxi);
                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_LOW);
                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG3);
                    break;
                }
                case VolumeSize.FullSize:
                {
                    ApplySequenceIdParameters(ref deviceProgram, 59602);
                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Signo);
                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_MIDDLE);
                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG4);
                    break;
                }
                // Any other VolumeSize throws here, after the current parameters and common
                // options were already added to the discarded program.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The projection offset becomes the first projection file index in the data-processing
            // configuration: 17 for a full scan, 0 otherwise.
            var shift = isFullScan ? 17 : 0;
            var doDataProcessing = true;
            var doDPEval = true;
            // The output is SIRONAV2, with no rotated volume and no MAR, CBAR only on full scans,
            // and reconstruction on. This matches CreateEvvovikExposureInformation except for the
            // volume format; for example, a full-size CFR shot gives index 17, CBAR on and a
            // single volume named Normal.
            var dataProcessingConfiguration = CreateDataProcessingConfigurationVolume(shift, VolumeFormat.SIRONAV2, false, false, isFullScan, true);

            // Both data processing and the QA evaluation are requested for CFR volume shots.
            return CreateAcqSrvConfiguration(qualityCheckDefinition, deviceProgram, doDataProcessing, doDPEval, dataProcessingConfiguration);
        }

        /// <summary>
        /// Builds collimator shots. For 3D, only the DIN, Evvovik and CFR definitions share one
        /// hand-built program; PAN and CEPH reuse the DIN pan and ceph image builders, whatever the
        /// QA definition.
        /// </summary>
        private AcqSrvConfiguration GetCollimatorExposureInformation(QualityCheckDefinition definition, Device device)
        {
            switch (definition.Modality)
            {
                case ModalityType.THREEDEE:
                {
                    // Only DIN, Evvovik and CFR are supported for 3D collimator shots. They share
                    // one program, and the others throw NotImplementedException.
                    switch (definition.QADefinition)
                    {
                        case QADefinition.QA_DIN_6868:
                        case QADefinition.QA_EVVOVIK:
                        case QADefinition.QA_21CFR1020:
                        {
                            var deviceProgram = InitializeDeviceProgram(definition.Modality);
                            deviceProgram.Technology = device.GetSensorTechnology3D();
                            // The projection index stays 0 in the calibration branch and is set
                            // only by the normal-shot branch below.
                            int projection = 0;

                            // Calibration shots use a fixed program with pulse width 160 and
                            // sequence ID 59580, and the device type then adds its magnification
                            // and slit settings; the definition's volume size is not consulted on
                            // this path.
                            if (definition.Variant == QualityCheckVariant.CollimatorCalibration)
                            {
                                // Stored as 8500 for kV, 700 for mA and 160 for the pulse width
                                // through the ×100 scaling in ApplyCurrentParameters.
                                ApplyCurrentParameters(ref deviceProgram, new CurrentParameters() { KiloVolt = 85, MilliAmpere = 7, PulseWidth = 160 });
                                deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTIONMODE_HIGH);
                                deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_COPPER_FILTER);
                                ApplySequenceIdParameters(ref deviceProgram, 59580);

                                // Only XIO, ORTHOPHOS_750_PLUS and DEVICE_TYPE_OP_SL are supported
                                // for calibration; any other device type throws after the shared
                                // parameters have been added.
                                switch (device.DeviceType)
                                {
                                    case DEVICE_TYPE.XIO:
                                    case DEVICE_TYPE.ORTHOPHOS_750_PLUS:
                                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG3);
                                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Small);
                                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FOCUS_DYNAMIC);
                                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_LOW);
                                        break;
                                    // For this device, ApplyCollimatorParameters writes 59580 a
                                    // second time under the same RESOLUTIONMODE_HEAD key that
                                    // ApplySequenceIdParameters already used, and adds the four
                                    // slit positions; how a repeated key is kept is up to
                                    // DeviceProgram.
                                    case DEVICE_TYPE.DEVICE_TYPE_OP_SL:
                                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG4);
                                        // device moves to default positions, so there are no parameters to calibrate
                                        ApplyCollimatorParameters(ref deviceProgram,
                                            new CollimatorParameters()
                                            {
                                                SequenceId = 59580,
                                                UpperPos = 75412,
                                                LowerPos = -8000,
                                                LeftPos = 43173,
                                                RightPos = -36880
                                            });

                                        break;
                                    default:
                                        throw new ArgumentOutOfRangeException();
                                }
                            }
                            else
                            {
                                // For normal collimator shots, the device type picks the beam,
                                // magnification and slit options first; the current and the
                                // remaining options are added after this switch.
                                switch (device.DeviceType)
                                {
                                    case DEVICE_TYPE.XIO:
                                    case DEVICE_TYPE.ORTHOPHOS_750_PLUS:
                                    {
                                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_LOW);
                                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG3);

                                        // On XIO and ORTHOPHOS_750_PLUS, only the two small volume
                                        // sizes are accepted; a FullSize definition throws here.
                                        if (definition.VolumeSize == VolumeSize.Small3X4)
                                        {
                                            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Maxi);
                                        }
                                        else if (definition.VolumeSize == VolumeSize.Small1X4)
                                        {
                                            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Head);
                                        }
                                        else
                                        {
                                            throw new ArgumentOutOfRangeException();
                                        }

                                        break;
                                    }
                                    case DEVICE_TYPE.DEVICE_TYPE_OP_SL:
                                    {
                                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Signo);
                                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_MIDDLE);
                                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG4);
                                        break;
                                    }
                                    default:
                                        throw new ArgumentOutOfRangeException();
                                }

                                // A pulse width of 0 is passed through unscaled, while 85 kV and 6
                                // mA become 8500 and 600. This shot uses COPPER_FILTER1 rather
                                // than the COPPER_FILTER used in calibration.
                                ApplyCurrentParameters(ref deviceProgram, new CurrentParameters() { KiloVolt = 85, MilliAmpere = 6, PulseWidth = 0 });
                                deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTIONMODE_HIGH);
                                deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FOCUS_SMALL);
                                deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_COPPER_FILTER1);
                                // FullSize maps to 920 and the other sizes to 800. Because
                                // FullSize throws on XIO and ORTHOPHOS_750_PLUS, 920 can only be
                                // reached on DEVICE_TYPE_OP_SL.
                                projection = definition.VolumeSize == VolumeSize.FullSize ? 920 : 800;
                            }

                            var doDataProcessing = true;
                            var doDPEval = false;
                            // Reconstruction is off, so the configuration exports only the
                            // gamma-corrected projections starting at the chosen index (0, 800 or
                            // 920), and its VolumeOutput list is empty. No QA evaluation is
                            // requested.
                            var dataProcessingConfiguration = CreateDataProcessingConfigurationVolume(projection, VolumeFormat.SIRONAV2, false, false, false, false);

                            return CreateAcqSrvConfiguration(definition, deviceProgram, doDataProcessing, doDPEval, dataProcessingConfiguration);
                        }
                        // Hitachi and HPA collimator shots are named explicitly but share the
                        // default's NotImplementedException.
                        case QADefinition.Hitachi:
                        case QADefinition.QA_HPA_RPD0653:
                        default:
                            throw new NotImplementedException();
                    }
                }
                case ModalityType.PAN:
                {
                    // The collimator pan shot is exactly the DIN pan image shot, with the same
                    // program, sequence ID 9600 and pan data processing.
                    return CreateDinPanExposureInformation(definition, device);
                }
                case ModalityType.CEPH:
                {
                    // Likewise, the collimator ceph shot is exactly the DIN ceph image shot, with
                    // sequence ID 39600.
                    return CreateDinCephExposureInformation(definition, device);
                }
                default:
                {
                    // Modalities other than THREEDEE, PAN and CEPH are not handled for collimator
                    // shots.
                    throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Dose shots are split by QA definition. Evvovik and CFR both end up in
        /// GetEvvovikDoseExposure, DIN splits further by modality, and HPA splits further by
        /// acquisition type.
        /// </summary>
        private AcqSrvConfiguration GetDoseExposureInformation(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            switch (qualityCheckDefinition.QADefinition)
            {
                case QADefinition.QA_EVVOVIK:
                    return GetEvvovikDoseExposure(qualityCheckDefinition, device);
                case QADefinition.QA_DIN_6868:
                    return GetDinDoseExposure(qualityCheckDefinition, device);
                case QADefinition.QA_21CFR1020:
                    return GetCfrDoseExposure(qualityCheckDefinition, device);
                case QADefinition.QA_HPA_RPD0653:
                    return GetHPARPD065DoseExposure(qualityCheckDefinition, device);
                // Here a Hitachi definition throws ArgumentOutOfRangeException, whereas the
                // collimator and volume dispatchers throw NotImplementedException for the same
                // value.
                case QADefinition.Hitachi:
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Volume image-quality shots. DIN and HPA build identical programs and configurations;
        /// Evvovik and CFR build the same program with a different volume format.
        /// </summary>
        private AcqSrvConfiguration GetVolumeExposureInformation(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            switch (qualityCheckDefinition.QADefinition)
            {
                case QADefinition.QA_EVVOVIK:
                    return CreateEvvovikExposureInformation(qualityCheckDefinition, device);
                case QADefinition.QA_21CFR1020:
                    return CreateCfrExposureInformation(qualityCheckDefinition, device);
                case QADefinition.QA_DIN_6868:
                    return CreateDinVolumeExposureInformation(qualityCheckDefinition, device);
                case QADefinition.QA_HPA_RPD0653:
                    return CreateHPARPD065VolumeExposureInformation(qualityCheckDefinition, device);
                case QADefinition.Hitachi:
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Creates a default data processing configuration for volume modality. DICOM export will be disabled.
        /// </summary>
        /// <param name="projectionIndex">The first projection file index, the subsequent files will be index + 1.</param>
        /// <param name="volumeFormat">The used volume format.</param>
        /// <param name="withRotatedVolume">If true an additional 45° rotated reconstruction will be processed.</param>
        /// <param name="withMAR">If true Metal artefact reduction will be activated.</param>
        /// <param name="withCBAR">If true Cone beam artefact reduction will be activated.</param>
        /// <param name="applyReconstruction">If true reconstruction will be processed, projections exported otherwise.</param>
        /// <returns>DataProcessingConfiguration for volume acquisition.</returns>
        private static DataProcessingConfiguration CreateDataProcessingConfigurationVolume(int projectionIndex, VolumeFormat volumeFormat, bool withRotatedVolume,
            bool withMAR, bool withCBAR, bool applyReconstruction)
        {
            // The list stays empty when neither flag is set, so each volume entry then carries an
            // empty artefact-reduction list rather than null.
            var artefactReductionModes = new List<ArtefactReductionMode>();

            if (withMAR)
            {
                artefactReductionModes.Add(ArtefactReductionMode.MAR);
            }

            if (withCBAR)
            {
                artefactReductionModes.Add(ArtefactReductionMode.CBAR);
            }

            // The first entry, named Normal and unrotated, is always built, but it is only used
            // when applyReconstruction is true.
            var volumeOutput = new List<VolumeInformation>
            {
                new VolumeInformation
                {
                    OutputFormat = volumeFormat,
                    BaseName = "Normal",
                    Rotate45 = false,
                    ArtefactReductionMode = artefactReductionModes,
                    CreateDICOM = DicomMode.Off
                }
            };

            // The second entry, named Rotated, with Rotate45 set, is given the same
            // artefactReductionModes list and output format as Normal.
            if (withRotatedVolume)
            {
                volumeOutput.Add(new VolumeInformation
                {
                    OutputFormat = volumeFormat,
                    BaseName = "Rotated",
                    Rotate45 = true,
                    ArtefactReductionMode = artefactReductionModes,
                    CreateDICOM = DicomMode.Off
                });
            }

            // The projection output always holds exactly one entry; VolumeOutput gets the built
            // entries only if applyReconstruction is true and is otherwise an empty list. For
            // example, DIN Small3X4 passes (100, SIRONAV2, true, false, false, true) and yields
            // index 100 with Normal and Rotated volumes and no artefact reduction.
            return new DataProcessingConfiguration
            {
                CorrOutputMode = CorrOutputMode.Save,
                ProjectionOutput = new List<ProjectionInformation>
                {
                    new ProjectionInformation
                    {
                        // As the param documentation states, later projection files follow on from
                        // this index; callers pass 0, 17, 100, 200, 800 or 920.
                        Index = projectionIndex,
                        FrameType = FrameType.GammaCorrected
                    }
                },
                VolumeOutput = applyReconstruction ? volumeOutput : new List<VolumeInformation>(),
                ApplyReconstruction = applyReconstruction,
                LogfileRetentionDays = 90
            };
        }

        /// <summary>
        /// Creates a default data processing configuration for pan modality.
        /// </summary>
        /// <returns>DataProcessingConfiguration for pan acquisition.</returns>
        private static DataProcessingConfiguration CreateDataProcessingConfigurationPan()
        {
            // A single pan output with DICOM off, default auto-focus and omega applied.
            var panOutput = new List<PanInformation>
            {
                new PanInformation
                {
                    CreateDICOM = DicomMode.Off,
                    AutoFocusEnabled = AutoFocusMode.Default,
                    OmegaMode = OmegaMode.UseOmega
                }
            };

            // Unlike the volume and ceph configurations, CorrOutputMode is not assigned here, so
            // it keeps whatever default the DataProcessingConfiguration type gives it.
            return new DataProcessingConfiguration
            {
                ApplyReconstruction = true,
                LogfileRetentionDays = 90,
                PanOutput = panOutput
            };
        }

        /// <summary>
        /// Creates a default data processing configuration for ceph modality.
        /// </summary>
        /// <returns>DataProcessingConfiguration for ceph acquisition.</returns>
        private static DataProcessingConfiguration CreateDataProcessingConfigurationCeph()
        {
            // A single TDI output with DICOM off; omega is ignored here, whereas the pan output
            // applies it.
            var tdiOutput = new List<TdiInformation>
            {
                new TdiInformation
                {
                    CreateDICOM = DicomMode.Off,
                    OmegaMode = OmegaMode.IgnoreOmega
                }
            };

            // Corrected output is switched off explicitly, while reconstruction is on and log
            // files are kept for 90 days, the same retention as the other two builders.
            return new DataProcessingConfiguration
            {
                CorrOutputMode = CorrOutputMode.Off,
                ApplyReconstruction = true,
                LogfileRetentionDays = 90,
                TdiOutput = tdiOutput
            };
        }

        /// <summary>
        /// Creates an <see cref="AcqSrvConfiguration"/> instance based on the given parameters.
        /// </summary>
        /// <param name="qualityCheckDefinition">The used <see cref="QualityCheckDefinition"/>.</param>
        /// <param name="deviceProgram">The used <see cref="DeviceProgram"/>.</param>
        /// <param name="doDataProcessing">Should the acquistion perform a data processing?</param>
        /// <param name="doDPEval">Should the acquistion perform the QA analysis?</param>
        /// <param name="dpConfig">The used data processing configuration.</param>
        private static AcqSrvConfiguration CreateAcqSrvConfiguration(QualityCheckDefinition qualityCheckDefinition, DeviceProgram deviceProgram,
            bool doDataProcessing, bool doDPEval, DataProcessingConfiguration dpConfig = null)
        {
            // The definition is serialized and attached as an input file under a fixed metadata
            // file name, so the acquisition side receives the full definition together with the
            // program. The dose builders pass no dpConfig, which leaves DPConfig null together
            // with DoDataProcessing false.
            var srvConfiguration = new AcqSrvConfiguration
            {
                SerializedQualityCheckType = new QualityCheckInputFile
                {
                    FileContent = PhobosConvert.Serialize(qualityCheckDefinition),
                    FileName = QualityCheckMetaDataFileNames.QualityCheckDefinition
                },
                DeviceProgram = deviceProgram,
                DPConfig = dpConfig, // for check_routine compatibility
                DoDataProcessing = doDataProcessing,
                DoDPEval = doDPEval
            };

            // The program object is placed into the configuration as given;
            // CreateDinPanDoseExposure and CreateDinCephDoseExposure read it back through
            // DeviceProgram to add their own sequence ID.
            return srvConfiguration;
        }

        #region parameter helper methods
        /// <summary>
        /// Applies kV, mA and pulse width to the device program.
        /// </summary>
        /// <param name="deviceProgram">The device program.</param>
        /// <param name="current"><see cref="CurrentParameters"/> i.e. kV, mA and pulse width.</param>
        private static void ApplyCurrentParameters(ref DeviceProgram deviceProgram, CurrentParameters current)
        {
            // kV and mA are stored in hundredths: 85 kV becomes 8500 and 7 mA becomes 700.
            deviceProgram.AddPreselectionParam(new PreselectionParam { Key = P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_HIGH, Value = current.KiloVolt * 100 });
            deviceProgram.AddPreselectionParam(new PreselectionParam { Key = P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_CURRENT, Value = current.MilliAmpere * 100 });
            // The pulse width is stored unscaled; several shots pass 0 here.
            deviceProgram.AddPreselectionParam(new PreselectionParam { Key = P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_PULSEWIDTH, Value = current.PulseWidth });
        }

        /// <summary>
        /// Applies <see cref="CollimatorParameters"/> to the given <see cref="DeviceProgram"/> instance.
        /// </summary>
        /// <param name="deviceProgram"><see cref="DeviceProgram"/> instance.</param>
        /// <param name="collimator"><see cref="CollimatorParameters"/> to be applied.</param>
        private static void ApplyCollimatorParameters(ref DeviceProgram deviceProgram, CollimatorParameters collimator)
        {
            // The sequence ID is written under the same RESOLUTIONMODE_HEAD key that
            // ApplySequenceIdParameters uses, followed by upper, lower, right and left slit
            // positions, in that order; the positions may be negative.
            deviceProgram.AddPreselectionParam(new PreselectionParam { Key = P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTIONMODE_HEAD, Value = collimator.SequenceId });
            deviceProgram.AddPreselectionParam(new PreselectionParam { Key = P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_POS_MODE_UPPER, Value = collimator.UpperPos });
            deviceProgram.AddPreselectionParam(new PreselectionParam { Key = P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_POS_MODE_LOWER, Value = collimator.LowerPos });
            deviceProgram.AddPreselectionParam(new PreselectionParam { Key = P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_POS_MODE_RIGHT, Value = collimator.RightPos });
            deviceProgram.AddPreselectionParam(new PreselectionParam { Key = P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_POS_MODE_LEFT, Value = collimator.LeftPos });
        }

        /// <summary>
        /// Applies sequence Id's to the <see cref="DeviceProgram"/> instance.
        /// </summary>
        /// <param name="deviceProgram"><see cref="DeviceProgram"/> instance.</param>
        /// <param name="sequenceId">The sequence Id's to be applied.</param>
        private static void ApplySequenceIdParameters(ref DeviceProgram deviceProgram, int sequenceId)
        {
            // Every sequence ID in this class is written under RESOLUTIONMODE_HEAD, so a second
            // call on the same program adds another entry under that key.
            deviceProgram.AddPreselectionParam(new PreselectionParam { Key = P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTIONMODE_HEAD, Value = sequenceId });
        }

        /// <summary>
        /// Initializes a new instance of the device program using the <see cref="P2K_EO_FCTID_TYPE"/> to define the modality.
        /// </summary>
        private static DeviceProgram InitializeDeviceProgram(ModalityType modality)
        {
            // The program type depends only on the modality; callers set Technology and options
            // afterwards.
            var programType = GetProgramType(modality);
            return new DeviceProgram(programType);
        }

        /// <summary>
        /// THREEDEE uses the central program; any other modality than the three listed throws with
        /// the parameter name.
        /// </summary>
        private static P2K_EO_FCTID_TYPE GetProgramType(ModalityType modality)
        {
            switch (modality)
            {
                case ModalityType.PAN:
                    return P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PROGRAM_Xradia_PAN;
                case ModalityType.CEPH:
                    return P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PROGRAM_Xradia_CEPH;
                case ModalityType.THREEDEE:
                    return P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PROGRAM_CENTRAL;
                default:
                    throw new ArgumentOutOfRangeException(nameof(modality));
            }
        }

        #endregion

        /// <summary>
        /// 2D image-quality shots reuse the DIN pan and ceph builders for every QA definition; the
        /// QA definition is not consulted here.
        /// </summary>
        private AcqSrvConfiguration GetImageExposureInformation(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            switch (qualityCheckDefinition.Modality)
            {
                case ModalityType.PAN:
                {
                    return CreateDinPanExposureInformation(qualityCheckDefinition, device);
                }
                case ModalityType.CEPH:
                {
                    return CreateDinCephExposureInformation(qualityCheckDefinition, device);
                }
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// DIN dose shots are split by modality; 3D builds its own program, while pan and ceph
        /// reuse the image builders with a different sequence ID.
        /// </summary>
        private AcqSrvConfiguration GetDinDoseExposure(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            switch (qualityCheckDefinition.Modality)
            {
                case ModalityType.THREEDEE:
                    return CreateDinVolumeDoseExposure(qualityCheckDefinition, device);
                case ModalityType.PAN:
                    return CreateDinPanDoseExposure(qualityCheckDefinition, device);
                case ModalityType.CEPH:
                    return CreateDinCephDoseExposure(qualityCheckDefinition, device);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Builds the same program as the 3D path of GetEvvovikDoseExposure, with the same options
        /// in the same order. No sequence ID and no high-resolution option are added, and nothing
        /// is processed.
        /// </summary>
        private static AcqSrvConfiguration CreateDinVolumeDoseExposure(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            var deviceProgram = InitializeDeviceProgram(qualityCheckDefinition.Modality);
            deviceProgram.Technology = device.GetSensorTechnology3D();

            // Example: FullSize gives a pulse width of 200 and Small1X4 gives 250. FullSize then
            // fails on XIO and ORTHOPHOS_750_PLUS below, so 200 is only used on DEVICE_TYPE_OP_SL.
            int PW = qualityCheckDefinition.VolumeSize == VolumeSize.FullSize ? 200 : 250;

            ApplyCurrentParameters(ref deviceProgram, new CurrentParameters { KiloVolt = 85, MilliAmpere = 7, PulseWidth = PW });

            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_COPPER_FILTER);
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FOCUS_SMALL);

            // XIO and ORTHOPHOS_750_PLUS get the Hitachi filter, low beam and MAG3, plus a slit
            // mode chosen by size; DEVICE_TYPE_OP_SL gets Signo, middle beam and MAG4 for any
            // size; other devices throw.
            switch (device.DeviceType)
            {
                // ORTHO, XIO
                case DEVICE_TYPE.XIO:
                case DEVICE_TYPE.ORTHOPHOS_750_PLUS:
                    {
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FILTER_Hitachi);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_LOW);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG3);

                        if (qualityCheckDefinition.VolumeSize == VolumeSize.Small3X4)
                        {
                            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Maxi);
                        }
                        else if (qualityCheckDefinition.VolumeSize == VolumeSize.Small1X4)
                        {
                            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Head);
                        }
                        else
                        {
                            throw new ArgumentOutOfRangeException();
                        }

                        break;
                    }
                case DEVICE_TYPE.DEVICE_TYPE_OP_SL:
                    {
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Signo);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_MIDDLE);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG4);
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Dose shots are only exposed; no data processing or evaluation runs, and DPConfig
            // stays null.
            var doDataProcessing = false;
            var doDPEval = false;

            return CreateAcqSrvConfiguration(qualityCheckDefinition, deviceProgram, doDataProcessing, doDPEval);
        }

        /// <summary>
        /// Starts from the DIN pan image shot, including its pan data processing, and adds sequence
        /// ID 9640 on top. For DEVICE_TYPE_OP_XG, the base is the default pan program, so 9640 is
        /// the only sequence ID it gets.
        /// </summary>
        private static AcqSrvConfiguration CreateDinPanDoseExposure(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            var srvConfiguration = CreateDinPanExposureInformation(qualityCheckDefinition, device);
            var deviceProgram = srvConfiguration.DeviceProgram;

            // The base program already holds 9600 under the same key; this adds 9640 to the
            // program object taken from the returned configuration.
            ApplySequenceIdParameters(ref deviceProgram, 9640);

            return srvConfiguration;
        }


        /// <summary>
        /// Same pattern as the pan dose shot: the DIN ceph image shot, including its ceph data
        /// processing, gets sequence ID 39610 added.
        /// </summary>
        private static AcqSrvConfiguration CreateDinCephDoseExposure(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            var srvConfiguration = CreateDinCephExposureInformation(qualityCheckDefinition, device);
            var deviceProgram = srvConfiguration.DeviceProgram;

            // The base program already holds 39600 under this key, except on DEVICE_TYPE_OP_XG,
            // where the base program has no sequence ID.
            ApplySequenceIdParameters(ref deviceProgram, 39610);

            return srvConfiguration;
        }

        /// <summary>
        /// DEVICE_TYPE_OP_XG gets a fixed default ceph program with nothing processed. The four
        /// listed device types get a hand-built program with ceph processing, and any other device
        /// throws.
        /// </summary>
        private static AcqSrvConfiguration CreateDinCephExposureInformation(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            switch (device.DeviceType)
            {
                // This branch skips InitializeDeviceProgram and sets no technology, current or
                // options, and it requests neither processing nor evaluation.
                case DEVICE_TYPE.DEVICE_TYPE_OP_XG:
                {
                    // Note: opaque programs have only two option, the programm Id and the sequence Id
                    var deviceProgram = new DeviceProgram(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PROGRAM_CEPH_DEFAULT);
                    return CreateAcqSrvConfiguration(qualityCheckDefinition, deviceProgram, false, false, null);
                }
                case DEVICE_TYPE.XIO:
                case DEVICE_TYPE.ORTHOPHOS_750_PLUS:
                case DEVICE_TYPE.DEVICE_TYPE_OP_SL:
                case DEVICE_TYPE.ORTHOPHOS_XG_Plus:
                {
                    const int PW = 0;
                    var deviceProgram = InitializeDeviceProgram(qualityCheckDefinition.Modality);
                    deviceProgram.Technology = device.GetSensorTechnologyCeph();

                    // 80 kV and 14 mA are stored as 8000 and 1400 with a pulse width of 0,
                    // followed by sequence ID 39600.
                    ApplyCurrentParameters(ref deviceProgram, new CurrentParameters { KiloVolt = 80, MilliAmpere = 14, PulseWidth = PW });
                    ApplySequenceIdParameters(ref deviceProgram, 39600);
                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_NR_OF_COLUMNS);
                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG1);
                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FILTER_EXTRAORAL);

                    // Processing runs for the hand-built ceph program, but no QA evaluation is
                    // requested.
                    var doDataProcessing = true;
                    var doDpEval = false;

                    var dataProcessingCeph = CreateDataProcessingConfigurationCeph();

                    return CreateAcqSrvConfiguration(qualityCheckDefinition, deviceProgram, doDataProcessing, doDpEval, dataProcessingCeph);
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Structured like the ceph builder: DEVICE_TYPE_OP_XG gets the default pan program with no
        /// processing, and the other four listed devices get a hand-built pan program with pan
        /// processing.
        /// </summary>
        private static AcqSrvConfiguration CreateDinPanExposureInformation(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            switch (device.DeviceType)
            {
                case DEVICE_TYPE.DEVICE_TYPE_OP_XG:
                    {
                        // Note: opaque programs have only two option, the programm Id and the sequence Id
                        var deviceProgram = new DeviceProgram(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PROGRAM_PAN_DEFAULT);
                        return CreateAcqSrvConfiguration(qualityCheckDefinition, deviceProgram, false, false, null);
                    }
                case DEVICE_TYPE.XIO:
                case DEVICE_TYPE.ORTHOPHOS_750_PLUS:
                case DEVICE_TYPE.DEVICE_TYPE_OP_SL:
                case DEVICE_TYPE.ORTHOPHOS_XG_Plus:
                    {
                        const int PW = 0;
                        var deviceProgram = InitializeDeviceProgram(qualityCheckDefinition.Modality);
                        deviceProgram.Technology = device.GetSensorTechnologyPan();

                        // 73 kV and 8 mA are stored as 7300 and 800 with a pulse width of 0; the
                        // sequence ID is 9600, which the DIN pan dose shot later adds 9640 to.
                        ApplyCurrentParameters(ref deviceProgram, new CurrentParameters { KiloVolt = 73, MilliAmpere = 8, PulseWidth = PW });
                        ApplySequenceIdParameters(ref deviceProgram, 9600);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Default);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG2);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FILTER_EXTRAORAL);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_SIZE);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FOCUS_SMALL);

                        // As in the ceph builder, data processing is requested but the QA
                        // evaluation is not.
                        var doDataProcessing = true;
                        var doDpEval = false;

                        var dataProcessingPan = CreateDataProcessingConfigurationPan();
                        return CreateAcqSrvConfiguration(qualityCheckDefinition, deviceProgram, doDataProcessing, doDpEval, dataProcessingPan);
                    }

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Builds the same program and processing configuration as
        /// CreateHPARPD065VolumeExposureInformation. It has the Evvovik/CFR option set but uses a
        /// size-dependent pulse width, larger projection offsets and an extra rotated volume.
        /// </summary>
        private static AcqSrvConfiguration CreateDinVolumeExposureInformation(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            var isFullScan = qualityCheckDefinition.VolumeSize == VolumeSize.FullSize;

            // isFullScan gives a pulse width of 200; the two small sizes give 250.
            int PW = isFullScan ? 200 : 250;
            var deviceProgram = InitializeDeviceProgram(qualityCheckDefinition.Modality);
            deviceProgram.Technology = device.GetSensorTechnology3D();

            ApplyCurrentParameters(ref deviceProgram, new CurrentParameters { KiloVolt = 85, MilliAmpere = 7, PulseWidth = PW });

            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTIONMODE_HIGH);
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FOCUS_SMALL);
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_COPPER_FILTER);

            switch (qualityCheckDefinition.VolumeSize)
            {
                case VolumeSize.Small1X4:
                    {
                        ApplySequenceIdParameters(ref deviceProgram, 59600);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Head);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_LOW);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG3);
                        break;
                    }
                case VolumeSize.Small3X4:
                    {
                        ApplySequenceIdParameters(ref deviceProgram, 59601);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Maxi);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_LOW);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG3);
                        break;
                    }
                case VolumeSize.FullSize:
                    {
                        ApplySequenceIdParameters(ref deviceProgram, 59602);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Signo);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_MIDDLE);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG4);
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The projection index is 200 for full scans and 100 otherwise, unlike the 17 and 0
            // used by the Evvovik and CFR builders.
            int shift = isFullScan ? 200 : 100;
            var doDataProcessing = true;
            var doDPEval = true;
            // The output is SIRONAV2 with a rotated volume, no MAR, CBAR only on full scans, and
            // reconstruction on. A FullSize shot therefore gets index 200 with Normal and Rotated
            // volumes, both using CBAR.
            var dataProcessingConfiguration = CreateDataProcessingConfigurationVolume(shift, VolumeFormat.SIRONAV2, true, false, isFullScan, true);
            return CreateAcqSrvConfiguration(qualityCheckDefinition, deviceProgram, doDataProcessing, doDPEval, dataProcessingConfiguration);
        }




        /// <summary>
        /// HPA dose shots are split by acquisition type; Panorama and Cephalogram requests reach
        /// the default and throw.
        /// </summary>
        private AcqSrvConfiguration GetHPARPD065DoseExposure(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            switch (qualityCheckDefinition.AcquisitionType)
            {
                // 3D
                case AcquisitionType.Volume:
                    // A plain Volume acquisition under HPA uses the standard volume dose program;
                    // every HPA dose variant goes through ApplyParameters except the two small-FoV
                    // DAP builders.
                    return CreateStandardVolumeDoseExposure(qualityCheckDefinition, device);
                // 2D
                case AcquisitionType.Dose_low_kVmA:
                    return CreateLowKVMADoseExposure(qualityCheckDefinition, device);
                case AcquisitionType.Dose_high_kVmA:
                    return CreateHighKVMADoseExposure(qualityCheckDefinition, device);
                case AcquisitionType.Dose_voltage:
                    return CreateVoltageExposure(qualityCheckDefinition, device);
                case AcquisitionType.Dose_DAP_smallFoV_child:
                    return CreateSmallFoVChildDAPExposure(qualityCheckDefinition, device);
                case AcquisitionType.Dose_DAP_smallFoV_adult:
                    return CreateSmallFoVAdultDAPExposure(qualityCheckDefinition, device);
                // Any acquisition type outside the six listed throws here.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The pulse width is 200 and magnification MAG4 for FullSize, and 250 and MAG3 otherwise.
        /// ApplyParameters rejects FullSize on XIO and ORTHOPHOS_750_PLUS, so MAG4 only reaches
        /// DEVICE_TYPE_OP_SL.
        /// </summary>
        private static AcqSrvConfiguration CreateStandardVolumeDoseExposure(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            var isFullScan = qualityCheckDefinition.VolumeSize == VolumeSize.FullSize;

            int PW = isFullScan ? 200 : 250;
            var magnification = isFullScan ? P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG4 : P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG3;

            // The arguments map onto ApplyParameters(mA, kV, ...), so 7 is the mA and 85 the kV;
            // the last two values are added as options around the small focus.
            return ApplyParameters(qualityCheckDefinition, device, 7, 85, PW, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_COPPER_FILTER, magnification);
        }

        /// <summary>
        /// Uses the same size-dependent pulse width as the standard volume dose shot, but a fixed
        /// MAG1 option for every size.
        /// </summary>
        private static AcqSrvConfiguration CreateVoltageExposure(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            var isFullScan = qualityCheckDefinition.VolumeSize == VolumeSize.FullSize;

            int PW = isFullScan ? 200 : 250;
            var magnification = P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG1;

            return ApplyParameters(qualityCheckDefinition, device, 7, 85, PW, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_COPPER_FILTER, magnification);
        }

        /// <summary>
        /// The pulse width is fixed at 160 with COPPER_FILTER, and the magnification follows the
        /// volume size as in the standard volume dose shot.
        /// </summary>
        private static AcqSrvConfiguration CreateLowKVMADoseExposure(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            var magnification = qualityCheckDefinition.VolumeSize == VolumeSize.FullSize
                ? P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG4
                : P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG3;

            return ApplyParameters(qualityCheckDefinition, device, 7, 85, 160, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_COPPER_FILTER, magnification);
        }

        /// <summary>
        /// The pulse width is 0 and the filter is COPPER_FILTER1 rather than COPPER_FILTER; kV and
        /// mA match the low variant (85 and 7).
        /// </summary>
        private static AcqSrvConfiguration CreateHighKVMADoseExposure(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            var magnification = qualityCheckDefinition.VolumeSize == VolumeSize.FullSize
                ? P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG4
                : P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG3;

            return ApplyParameters(qualityCheckDefinition, device, 7, 85, 0, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_COPPER_FILTER1, magnification);
        }

        /// <summary>
        /// Builds its program directly instead of through ApplyParameters: 85 kV, 7 mA and pulse
        /// width 160 with a small slit, dynamic focus and MAG3. The volume size is ignored, and no
        /// device type is rejected.
        /// </summary>
        private static AcqSrvConfiguration CreateSmallFoVChildDAPExposure(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            const int PW = 160;
            var deviceProgram = InitializeDeviceProgram(qualityCheckDefinition.Modality);
            deviceProgram.Technology = device.GetSensorTechnology3D();

            ApplyCurrentParameters(ref deviceProgram, new CurrentParameters { KiloVolt = 85, MilliAmpere = 7, PulseWidth = PW });

            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_COPPER_FILTER);
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Small);
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_LOW);
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG3);
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FOCUS_DYNAMIC);

            // Every device type except DEVICE_TYPE_OP_SL gets the Hitachi filter, including types
            // that other builders reject.
            if (device.DeviceType != DEVICE_TYPE.DEVICE_TYPE_OP_SL)
            {
                deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FILTER_Hitachi);
            }

            return CreateAcqSrvConfiguration(qualityCheckDefinition, deviceProgram, false, false);
        }

        /// <summary>
        /// Identical to the child DAP shot except for the current, 10 mA stored as 1000, and a
        /// pulse width of 250.
        /// </summary>
        private static AcqSrvConfiguration CreateSmallFoVAdultDAPExposure(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            const int PW = 250;
            var deviceProgram = InitializeDeviceProgram(qualityCheckDefinition.Modality);
            deviceProgram.Technology = device.GetSensorTechnology3D();

            ApplyCurrentParameters(ref deviceProgram, new CurrentParameters { KiloVolt = 85, MilliAmpere = 10, PulseWidth = PW });

            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_COPPER_FILTER);
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Small);
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_LOW);
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG3);
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FOCUS_DYNAMIC);

            // As for the child shot, the Hitachi filter is added for any device type other than
            // DEVICE_TYPE_OP_SL.
            if (device.DeviceType != DEVICE_TYPE.DEVICE_TYPE_OP_SL)
            {
                deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FILTER_Hitachi);
            }

            return CreateAcqSrvConfiguration(qualityCheckDefinition, deviceProgram, false, false);
        }

        /// <summary>
        /// Same program and processing configuration as CreateDinVolumeExposureInformation: pulse
        /// width 200 or 250, sequence IDs 59600 to 59602, projection index 200 or 100, and a
        /// rotated volume.
        /// </summary>
        private static AcqSrvConfiguration CreateHPARPD065VolumeExposureInformation(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            var isFullScan = qualityCheckDefinition.VolumeSize == VolumeSize.FullSize;

            int PW = isFullScan ? 200 : 250;
            var deviceProgram = InitializeDeviceProgram(qualityCheckDefinition.Modality);
            deviceProgram.Technology = device.GetSensorTechnology3D();

            ApplyCurrentParameters(ref deviceProgram, new CurrentParameters { KiloVolt = 85, MilliAmpere = 7, PulseWidth = PW });

            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTIONMODE_HIGH);
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FOCUS_SMALL);
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_COPPER_FILTER);

            switch (qualityCheckDefinition.VolumeSize)
            {
                case VolumeSize.Small1X4:
                    {
                        ApplySequenceIdParameters(ref deviceProgram, 59600);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Head);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_LOW);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG3);
                        break;
                    }
                case VolumeSize.Small3X4:
                    {
                        ApplySequenceIdParameters(ref deviceProgram, 59601);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Maxi);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_LOW);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG3);
                        break;
                    }
                case VolumeSize.FullSize:
                    {
                        ApplySequenceIdParameters(ref deviceProgram, 59602);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Signo);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_MIDDLE);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG4);
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException();
            }

            int shift = isFullScan ? 200 : 100;
            var doDataProcessing = true;
            var doDPEval = true;
            var dataProcessingConfiguration = CreateDataProcessingConfigurationVolume(shift, VolumeFormat.SIRONAV2, true, false, isFullScan, true);
            return CreateAcqSrvConfiguration(qualityCheckDefinition, deviceProgram, doDataProcessing, doDPEval, dataProcessingConfiguration);
        }

        /// <summary>
        /// Shared builder for the HPA dose variants. The sixth argument is added as an option
        /// before the small focus and the seventh after it; callers pass a copper filter and then a
        /// magnification. No sequence ID or processing is added.
        /// </summary>
        private static AcqSrvConfiguration ApplyParameters(QualityCheckDefinition qualityCheckDefinition, Device device, int mA, int kV, int pulseWidth,
            P2K_EO_FCTID_TYPE resolutionMode, P2K_EO_FCTID_TYPE copperFilter)
        {
            var deviceProgram = InitializeDeviceProgram(qualityCheckDefinition.Modality);
            deviceProgram.Technology = device.GetSensorTechnology3D();

            ApplyCurrentParameters(ref deviceProgram, new CurrentParameters { KiloVolt = kV, MilliAmpere = mA, PulseWidth = pulseWidth });

            deviceProgram.AddOption(resolutionMode);
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FOCUS_SMALL);
            deviceProgram.AddOption(copperFilter);

            // The Hitachi filter is added before the device type is validated, so an unsupported
            // device still throws in the switch below.
            if (device.DeviceType != DEVICE_TYPE.DEVICE_TYPE_OP_SL)
            {
                deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FILTER_Hitachi);
            }

            // XIO and ORTHOPHOS_750_PLUS add a low beam and a slit mode from the volume size, and
            // FullSize throws for them; DEVICE_TYPE_OP_SL adds Signo and a middle beam for any
            // size. No magnification is added here, because callers pass it in.
            switch (device.DeviceType)
            {
                case DEVICE_TYPE.XIO:
                case DEVICE_TYPE.ORTHOPHOS_750_PLUS:
                {
                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_LOW);

                    if (qualityCheckDefinition.VolumeSize == VolumeSize.Small3X4)
                    {
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Maxi);
                    }
                    else if (qualityCheckDefinition.VolumeSize == VolumeSize.Small1X4)
                    {
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Head);
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException();
                    }

                    break;
                }
                case DEVICE_TYPE.DEVICE_TYPE_OP_SL:
                {
                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Signo);
                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_MIDDLE);
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Like the other dose shots, the result has DPConfig null and requests neither
            // processing nor evaluation.
            var doDataProcessing = false;
            var doDpEval = false;
            return CreateAcqSrvConfiguration(qualityCheckDefinition, deviceProgram, doDataProcessing, doDpEval);
        }

        private AcqSrvConfiguration GetEvvovikDoseExposure(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            // Only 3D volume is supported. Pan and ceph Evvovik dose requests throw.
            switch (qualityCheckDefinition.Modality)
            {
                case ModalityType.THREEDEE:
                    {
                        var deviceProgram = InitializeDeviceProgram(qualityCheckDefinition.Modality);
                        deviceProgram.Technology = device.GetSensorTechnology3D();

                        // The pulse width is 200 for FullSize and 250 otherwise; on XIO and
                        // ORTHOPHOS_750_PLUS, FullSize throws below, so 200 only applies on
                        // DEVICE_TYPE_OP_SL.
                        int PW = qualityCheckDefinition.VolumeSize == VolumeSize.FullSize ? 200 : 250;

                        ApplyCurrentParameters(ref deviceProgram, new CurrentParameters { KiloVolt = 85, MilliAmpere = 7, PulseWidth = PW });
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_COPPER_FILTER);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FOCUS_SMALL);

                        // The device branches add the same options in the same order as
                        // CreateDinVolumeDoseExposure, so Evvovik, CFR and DIN 3D dose shots
                        // produce identical programs.
                        switch (device.DeviceType)
                        {
                            case DEVICE_TYPE.DEVICE_TYPE_OP_SL:
                                {
                                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Signo);
                                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_MIDDLE);
                                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG4);
                                    break;
                                }
                            case DEVICE_TYPE.XIO:
                            case DEVICE_TYPE.ORTHOPHOS_750_PLUS:
                                {
                                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FILTER_Hitachi);
                                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_LOW);
                                    deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG3);

                                    if (qualityCheckDefinition.VolumeSize == VolumeSize.Small3X4)
                                    {
                                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Maxi);
                                    }
                                    else if (qualityCheckDefinition.VolumeSize == VolumeSize.Small1X4)
                                    {
                                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Head);
                                    }
                                    else
                                    {
                                        throw new ArgumentOutOfRangeException();
                                    }

                                    break;
                                }
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        // Only the program is sent; the result has DPConfig null and no
                        // evaluation.
                        var doDataProcessing = false;
                        var doDPEval = false;
                        return CreateAcqSrvConfiguration(qualityCheckDefinition, deviceProgram, doDataProcessing, doDPEval);
                    }
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Builds the same device program as CreateCfrExposureInformation: pulse width 160, the
        /// common high-resolution, small-focus and copper-filter options, and size-specific
        /// sequence IDs 59600 to 59602.
        /// </summary>
        private static AcqSrvConfiguration CreateEvvovikExposureInformation(QualityCheckDefinition qualityCheckDefinition, Device device)
        {
            var isFullScan = qualityCheckDefinition.VolumeSize == VolumeSize.FullSize;
            const int PW = 160;
            var deviceProgram = InitializeDeviceProgram(qualityCheckDefinition.Modality);
            deviceProgram.Technology = device.GetSensorTechnology3D();

            // Stored as 8500, 700 and 160 through the ×100 kV and mA scaling.
            ApplyCurrentParameters(ref deviceProgram, new CurrentParameters { KiloVolt = 85, MilliAmpere = 7, PulseWidth = PW });

            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTIONMODE_HIGH);
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_FOCUS_SMALL);
            deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_COPPER_FILTER);

            // Each size maps to the same sequence ID, slit, beam and magnification as in the CFR
            // and DIN volume builders; any other size throws.
            switch (qualityCheckDefinition.VolumeSize)
            {
                case VolumeSize.Small1X4:
                    {
                        ApplySequenceIdParameters(ref deviceProgram, 59600);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Head);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_LOW);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG3);
                        break;
                    }
                case VolumeSize.Small3X4:
                    {
                        ApplySequenceIdParameters(ref deviceProgram, 59601);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Maxi);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_LOW);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG3);
                        break;
                    }
                case VolumeSize.FullSize:
                    {
                        ApplySequenceIdParameters(ref deviceProgram, 59602);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SLIT_MODE_Signo);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BEAM_MIDDLE);
                        deviceProgram.AddOption(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_XRAY_MAG4);
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The offset becomes the index of the single projection output, so a full scan exports
            // starting at 17 and a small scan at 0.
            int shift = isFullScan ? 17 : 0;
            var doDataProcessing = true;
            var doDPEval = true;
            // Evvovik volume checks use the SIRONAV1 format with projection offsets 17 and 0, and
            // no rotated volume.
            var dataProcessingConfiguration = CreateDataProcessingConfigurationVolume(shift, VolumeFormat.SIRONAV1, false, false, isFullScan, true);
            return CreateAcqSrvConfiguration(qualityCheckDefinition, deviceProgram, doDataProcessing, doDPEval, dataProcessingConfiguration);
        }

        #endregion
    }
}
