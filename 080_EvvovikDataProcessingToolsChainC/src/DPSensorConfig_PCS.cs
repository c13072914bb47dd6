/*
 * Builds data-processing chain configurations for one sensor type from a recording-begin command
 * and a data-processing configuration. The program type identified from RecordingBegin.Image
 * selects the path. A Sided program produces a calibration chain and calibration storage. Any
 * other program produces a track-data chain with optional projection outputs and corrections,
 * ending in an image filter. Processing, storage and reorder blocks are requested through separate
 * calls, and each call identifies the program again rather than caching it.
 */
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.BlemishCorrector;
using Evvovik.DataProcessing.Plugins.ImageFilterCorrector;
using Evvovik.DataProcessing.Plugins.LUTFilter;
using Evvovik.DataProcessing.Plugins.ShadingExtractor;
using Evvovik.DataProcessing.Plugins.SPCSFrameCorrections;
using Evvovik.DataProcessing.Plugins.SPCSFrameCorrections.Wrappers;
using Evvovik.DataProcessing.Plugins.SPCSReorderComponent;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Evvovik.DataProcessing.Tools.ChainConfigCreator
{
    public class DPSensorConfig_PCS : IDPSensorConfig
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DPSensorConfig_PCS"/> class.
        /// </summary>
        /// <param name="recordingBegin">Recording begin command parameters.</param>
        /// <param name="dpconfig">DataProcessing config parameters.</param>
        /// <param name="systemOptions">Common system options.</param>
        public DPSensorConfig_PCS(RecordingBeginV2 recordingBegin, DataProcessingConfiguration dpconfig, SystemOptions systemOptions)
        {
            DpConfig = dpconfig;
            RecordingBegin = recordingBegin;
            SystemOptions = systemOptions;
        }

        /// <summary>
        /// Stored as given without null checks, so a null RecordingBegin only fails later, when
        /// RecordingBegin.Image is first read.
        /// </summary>
        public DataProcessingConfiguration DpConfig { get; }
        public RecordingBeginV2 RecordingBegin { get; }
        public SystemOptions SystemOptions { get; }

        public IChainBlock CreateProcessingSteps()
        {
            // Returns early, so a Sided program gets none of the track-data steps below, only the
            // calibration chain.
            if (ConfigCreatorCommon.IdentifyProgram(RecordingBegin.Image) == ProgramType.Sided)
            {
                return CreateCalibrationBlock();
            }

            // Each Append or AppendLeafs call returns the block that is kept as the new root, so
            // the order of these statements is the order of the chain.
            var root = ConfigCreatorCommon.CreateTrackDataBlock(RecordingBegin);

            // Optional Output for dark images.
            if (DpConfig.ProjectionOutput != null)
            {
                // Only entries with FrameType FT_DARK are passed on, and they are attached before
                // any correction step is appended.
                if (DpConfig.ProjectionOutput.Any(projInfo => projInfo.FrameType == FrameType.FT_DARK))
                {
                    root = root.AppendLeafs(ConfigCreatorCommon.CreateProjectionOutputs("darkOut", DpConfig.ProjectionOutput.Where(projInfo => projInfo.FrameType == FrameType.FT_DARK)), false);
                }
            }

            // False only for MotorCorrectionFilm, which therefore skips the DC, response and
            // residual offset corrections.
            if (UseNYCorrection)
            {
                root = root.Append(CreateNyCorrectionSteps());   
            }
            
            // AdjustmentXray programs skip blemish correction but still get the xray outputs and
            // the image filter.
            if (!IsAdjustmentExposure())
            {
                root = root.Append(CreateBlemishCorrectionSteps());
            }

            // Optional Output for normal raw data images.
            if (DpConfig.ProjectionOutput != null)
            {
                // X-ray outputs hang off the chain after the optional corrections and before the
                // image filter.
                if (DpConfig.ProjectionOutput.Any(projInfo => projInfo.FrameType == FrameType.FT_XRAY))
                {
                    root = root.AppendLeafs(ConfigCreatorCommon.CreateProjectionOutputs("xrayOut", DpConfig.ProjectionOutput.Where(projInfo => projInfo.FrameType == FrameType.FT_XRAY)), false);
                }
            }

            // Appended unconditionally, so every non-Sided chain ends with the image filter block.
            root = root.Append(ConfigCreatorCommon.CreateImageFilterBlock("", RecordingBegin));

            return root;
        }

        public IList<IChainBlock> CreateImageStorageSteps()
        {
            if (ConfigCreatorCommon.IdentifyProgram(RecordingBegin.Image) == ProgramType.Sided)
            {
                return CreateCalibrationStorage();
            }

            var steps = new List<IChainBlock>();

            // In any mode other than Raw an empty list is returned, not null.
            if (DpConfig.CorrOutputMode == CorrOutputMode.Raw)
            {
                steps.Add(ConfigCreatorCommon.CreateSimWriterCorrectedRawData("", 1024));
            }
            return steps;
        }

        public IChainBlock CreateReorderSteps()
        {
            var config = new SPCSReorderParameter();
            // Follows the same UseNYCorrection test as CreateProcessingSteps, so DCOffset is
            // zeroed exactly when the DC correction step is left out; otherwise the parameter's
            // default is kept.
            if (UseNYCorrection == false)
            {
                config.DCOffset = 0;
            }
            return new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<SPCSReorderParameter, SPCSReorderComponent>("spcsReorderComponent", config));
        }

        public string GetChainNameSensorPart()
        {
            // Constant sensor part of the chain name, the same for every program type.
            return "SPCS";
        }

        public IEnumerable<string> GetChainNameAdditionalParts()
        {
            // Contributes no extra name parts.
            return Enumerable.Empty<string>();
        }

        #region private methods

        /// <summary>
        /// Calibration chain order: track data, optional dark outputs, DcCorrector, optional raw
        /// writer leaf, then ShadingExtractor; the components are built first and appended in that
        /// order below.
        /// </summary>
        private IChainBlock CreateCalibrationBlock()
        {
            IChainBlock root = ConfigCreatorCommon.CreateTrackDataBlock(RecordingBegin);

            var dcCorrectorPars = new DcCorrectorParameter();
            var dcCorrector = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<DcCorrectorParameter, DcCorrector>("DcCorrector", dcCorrectorPars));

            #region ShadingExtractor calibration
            // Shading is extracted for the GEOMETRY_PRIMARY calibration type.
            var pccsShadingExtractorParameter = new ShadingExtractorParameter(CALIB_MAIN_TYPE.GEOMETRY_PRIMARY, false);

            var pccsExtractionTemplate = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig <ShadingExtractorParameter, ShadingExtractor>("ShadingExtractor", pccsShadingExtractorParameter));
            #endregion //ShadingExtractor calibration
            // Optional Output for dark images.
            if (DpConfig.ProjectionOutput != null)
            {
                if (DpConfig.ProjectionOutput.Any(projInfo => projInfo.FrameType == FrameType.FT_DARK))
                {
                    root = root.AppendLeafs(ConfigCreatorCommon.CreateProjectionOutputs("darkOut", DpConfig.ProjectionOutput.Where(projInfo => projInfo.FrameType == FrameType.FT_DARK)), false);
                }
            }

            // DC correction is appended after the dark outputs, so those leaves attach ahead of
            // it.
            root = root.Append(dcCorrector);

            // Optional Output for raw data in special correction mode.
            if (DpConfig.CorrOutputMode == CorrOutputMode.Raw)
            {
                // In Raw mode this writer attaches after DC correction and before shading
                // extraction.
                var writer = ConfigCreatorCommon.CreateSimWriterCorrectedRawData("Input", 300);
                root = root.AppendLeafs(new IChainBlock[] { writer }, false);
            }

            root = root.Append(pccsExtractionTemplate);
            return root;
        }

        /// <summary>
        /// Returns two storage steps: a calibration file sink for GEOMETRY_PRIMARY / OSP_RAW data,
        /// and a normalizing branch that feeds a TIFF writer and an image container sink.
        /// </summary>
        private List<IChainBlock> CreateCalibrationStorage()
        {
            var steps = new List<IChainBlock>();
            var leaf = ConfigCreatorCommon.CreateCalibrationFileDataSink(string.Empty, CALIB_MAIN_TYPE.GEOMETRY_PRIMARY, CALIB_SUB_TYPE.OSP_RAW);
            steps.Add(leaf);

            var par = new ImageFilterCorrectorParameter(ImageFilterCorrectorParameter.OperationSet.Normalize);
            var block = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<ImageFilterCorrectorParameter, ImageFilterCorrector>("imageFilterCorrector", par));

            // A 16-bit normalizing LUT that runs after the normalize filter once the blocks are
            // joined below.
            var lutPars = LUTFilterParameter.Create16BitNormalize(false, false);
            var lut = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<LUTFilterParameter, LUTCorrector>("LUT", lutPars));
            
            var build = ConfigCreatorCommon.CreateImageContainerDataSink(string.Empty);
            var tiff = ConfigCreatorCommon.CreateTiffWriterBlock(string.Empty, DataObjectResultType.LastSeparableImage_All, null);
            
            // Prepend places the imageFilterCorrector ahead of the LUT, giving normalize filter
            // then LUT.
            var dispatcher = lut.Prepend(block);
            // Both sinks become leaves of the LUT block; this is the only AppendLeafs call in the
            // file that passes true.
            dispatcher = dispatcher.AppendLeafs(new IChainBlock[] { tiff, build }, true);
            steps.Add(dispatcher);

            return steps;
        }

        /// <summary>
        /// Re-evaluates the program type from RecordingBegin.Image on every call.
        /// </summary>
        private bool IsAdjustmentExposure()
        {
            return ConfigCreatorCommon.IdentifyProgram(RecordingBegin.Image) == ProgramType.AdjustmentXray;
        }

        /// <summary>
        /// Shared by CreateProcessingSteps and CreateReorderSteps so the correction steps and the
        /// reorder DCOffset agree for any program type.
        /// </summary>
        private bool UseNYCorrection => ConfigCreatorCommon.IdentifyProgram(RecordingBegin.Image) != ProgramType.MotorCorrectionFilm;

        /// <summary>
        /// Static and independent of instance state; it chains DC, response and residual offset
        /// correction in that fixed order, each with default parameters.
        /// </summary>
        private static IChainBlock CreateNyCorrectionSteps()
        {
            var dcCorrectorPars = new DcCorrectorParameter();
            var dcC = ConfigCreatorCommon.CreateComponentConfig<DcCorrectorParameter, DcCorrector>("DcCorrector", dcCorrectorPars);

            var respCorrectorPars = new ResponseCorrectorParameter();
            var respC = ConfigCreatorCommon.CreateComponentConfig<ResponseCorrectorParameter, ResponseCorrector>("ResponseCorrector", respCorrectorPars);

            var residualOffsetCorrectorParameter = new ResidualOffsetCorrectorParameter();
            var residualOffsetCorrector = ConfigCreatorCommon.CreateComponentConfig<ResidualOffsetCorrectorParameter, ResidualOffsetCorrector>("ResidualOffsetCorrector", residualOffsetCorrectorParameter);

            return new ChainBlock(dcC).Append(respC).Append(residualOffsetCorrector);
        }

        /// <summary>
        /// Blemish correction configured with the GEOMETRY_PRIMARY / SENSOR_DATA calibration types;
        /// static like CreateNyCorrectionSteps.
        /// </summary>
        private static IChainBlock CreateBlemishCorrectionSteps()
        {
            var pars = new BlemishCorrectorParameter(CALIB_MAIN_TYPE.GEOMETRY_PRIMARY, CALIB_SUB_TYPE.SENSOR_DATA);
            return new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<BlemishCorrectorParameter, BlemishCorrector>("blemishCorrection", pars));
        }

        #endregion //private methods
    }
}
