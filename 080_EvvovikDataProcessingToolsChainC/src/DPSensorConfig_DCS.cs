/*
 * Builds the sensor part of a processing chain for the DCS sensor. In order, it adds a track-data
 * block, optional dark outputs, frame and timing correction (left out for PA programs), optional
 * x-ray outputs and an image filter. The calibration program number DEH_CALIBRATION_AquilRSMAIN
 * changes two methods. CreateProcessingSteps adds the branch from CreateFullDCSCalibrationBlock
 * beneath the track-data block. CreateImageStorageSteps returns a shift-and-add, filter, LUT,
 * gap-correction, combine and TIFF chain instead of the optional corrected-raw-data writer. The
 * constructor only stores its arguments.
 */
using System.Collections.Generic;
using System.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.AjatCalibrationExtractor;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;
using Evvovik.DataProcessing.Plugins.AjatFrameCorrector;
using Evvovik.DataProcessing.Plugins.AjatReorderComponent;
using Evvovik.DataProcessing.Plugins.AjatTimingCompensation;
using Evvovik.DataProcessing.Plugins.ImageCombine;
using Evvovik.DataProcessing.Plugins.ImageFilterCorrector;
using Evvovik.DataProcessing.Plugins.LUTFilter;
using Evvovik.DataProcessing.Plugins.ShiftAndAdd2DRCU;
using Evvovik.DataProcessing.Plugins.Utilities;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;

namespace Evvovik.DataProcessing.Tools.ChainConfigCreator
{
    class DPSensorConfig_DCS : IDPSensorConfig
    {
        public DPSensorConfig_DCS(RecordingBeginV2 recordingBegin, DataProcessingConfiguration dpconfig, SystemOptions systemOptions)
        {
            DpConfig = dpconfig;
            RecordingBegin = recordingBegin;
            SystemOptions = systemOptions;
        }
        public DataProcessingConfiguration DpConfig { get; }
        public RecordingBeginV2 RecordingBegin { get; }
        public SystemOptions SystemOptions { get; }

        public IChainBlock CreateProcessingSteps()
        {
            // Track data is the root that every later block is appended to, so the order of the
            // statements below sets the order of the chain.
            IChainBlock ret = ConfigCreatorCommon.CreateTrackDataBlock(RecordingBegin);

            // Dark outputs are attached before the correction blocks, and x-ray outputs are
            // attached after them.
            if (DpConfig.ProjectionOutput != null && DpConfig.ProjectionOutput.Any(projInfo => projInfo.FrameType == FrameType.FT_DARK))
            {
                ret = ret.AppendLeafs(ConfigCreatorCommon.CreateProjectionOutputs("darkOut", DpConfig.ProjectionOutput.Where(projInfo => projInfo.FrameType == FrameType.FT_DARK)));
            }
            // For PA, both correctors are left out, so x-ray outputs and the image filter follow
            // the track-data block and any dark outputs directly.
            var programType = ConfigCreatorCommon.IdentifyProgram(RecordingBegin.Image);

            if (programType != ProgramType.PA)
            {
                var frameCorrectorParameter = new AjatFrameCorrectorParameter(RecordingBegin.Image);
                IChainBlock correctionBlock = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<AjatFrameCorrectorParameter, Plugins.AjatFrameCorrector.AjatFrameCorrector>("dcsFrameCorrector", frameCorrectorParameter));

                AjatTimingCompensationParameter timeCorrectorParameter = new AjatTimingCompensationParameter();
                var timingCorrectorConfig = ConfigCreatorCommon.CreateComponentConfig<AjatTimingCompensationParameter, Plugins.AjatTimingCompensation.AjatTimingCompensation>("dcsTimeCorrector", timeCorrectorParameter);
                // The timing compensation runs after the frame corrector within the same
                // correction block.
                correctionBlock = correctionBlock.Append(new ChainBlock(timingCorrectorConfig));

                // For the calibration program, insert fullDCS Calibration Processing Block
                if (RecordingBegin.Image.ProgramNr == ProgramList.DEH_CALIBRATION_AquilRSMAIN)
                {
                    // Only the calibration program gets this extra branch; all other programs go
                    // straight to appending the correction block.
                    IChainBlock fullDCSCalibrationBlock = CreateFullDCSCalibrationBlock();

                    // Add it bevore the correction steps (directly beneath TrackData)
                    ret = ret.AppendLeafs(new[] { fullDCSCalibrationBlock });

                    // Both branches append the same correction block; the calibration branch only
                    // adds the extra leaf first.
                    ret = ret.Append(correctionBlock);
                }
                else
                {
                    ret = ret.Append(correctionBlock);
                }
            }

            if (DpConfig.ProjectionOutput != null && DpConfig.ProjectionOutput.Any(projInfo => projInfo.FrameType == FrameType.FT_XRAY))
            {
                ret = ret.AppendLeafs(ConfigCreatorCommon.CreateProjectionOutputs("xrayOut", DpConfig.ProjectionOutput.Where(projInfo => projInfo.FrameType == FrameType.FT_XRAY)));
            }

            // The image filter is always appended last, with an empty prefix, whether or not
            // correction or x-ray outputs were added.
            ret = ret.Append(ConfigCreatorCommon.CreateImageFilterBlock("", RecordingBegin));
            return ret;
        }

        /// <summary>
        /// Returns an empty list when the program is not the calibration program and CorrOutputMode
        /// is not CorrectedRawData.
        /// </summary>
        public IList<IChainBlock> CreateImageStorageSteps()
        {
            IList<IChainBlock> steps = new List<IChainBlock>();
            if (RecordingBegin.Image.ProgramNr == ProgramList.DEH_CALIBRATION_AquilRSMAIN)
            {
                // The calibration storage chain runs in this order: shift-and-add with PAN
                // calibration settings, salt-and-pepper filtering, a 32-bit normalizing LUT, gap
                // correction, image combine, and finally a VOLUME_COMPLETE TIFF writer.
                IChainBlock xraySinkBlock = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<ShiftAndAdd2DRCUParameter, Plugins.ShiftAndAdd2DRCU.ShiftAndAdd2DRCU>("ShiftNAdd", ShiftAndAdd2DRCUParameter.CreatePANCalibrationConfiguration()));
                xraySinkBlock = xraySinkBlock.Append(ConfigCreatorCommon.CreateComponentConfig<ImageFilterCorrectorParameter, Plugins.ImageFilterCorrector.ImageFilterCorrector>("SaltPepper", new ImageFilterCorrectorParameter(ImageFilterCorrectorParameter.OperationSet.SALTPEPPER)));
                xraySinkBlock = xraySinkBlock.Append(ConfigCreatorCommon.CreateNormalizingLUT("", VolumeFormat.ThirtyTwoBit, false, false));
                // The program type is derived again here, independently of CreateProcessingSteps,
                // and passed to the gap corrector.
                var progType = ConfigCreatorCommon.IdentifyProgram(RecordingBegin.Image);
                xraySinkBlock = xraySinkBlock.Append(ConfigCreatorCommon.CreateAjatGapCorrector("", progType));

                var combineParams = ImageCombineParameter.CreateDCSCalibrationParameter();
                xraySinkBlock = xraySinkBlock.Append(ConfigCreatorCommon.CreateComponentConfig<ImageCombineParameter, Plugins.ImageCombine.ImageCombine>("combine", combineParams));
                xraySinkBlock = xraySinkBlock.Append(ConfigCreatorCommon.CreateTiffWriterBlock("", DataObjectResultType.VOLUME_COMPLETE, null));
                steps.Add(xraySinkBlock);
            }
            else if (DpConfig.CorrOutputMode == CorrOutputMode.CorrectedRawData)
            {
                steps.Add(ConfigCreatorCommon.CreateSimWriterCorrectedRawData("", 1024));
            }

            return steps;
        }

        public IChainBlock CreateReorderSteps()
        {
            // The reorder block always uses default AjatReorderComponentParameter values.
            return new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<AjatReorderComponentParameter, Plugins.AjatReorderComponent.AjatReorderComponent>("dcsReorderComponent", new AjatReorderComponentParameter()));
        }

        public string GetChainNameSensorPart() { return "DCS"; }

        public IEnumerable<string> GetChainNameAdditionalParts() { return Enumerable.Empty<string>(); }

        /// <summary>
        /// Returns the calibration extractor with two leaves behind Gate blocks of different
        /// GateType. The FLOATIMAGE_GATE branch goes through a LUT corrector into an image
        /// container sink. The AJATCALIB_GATE branch goes into a calibration file sink typed
        /// CALIB_2D_DCS / AJAT_PROP.
        /// </summary>
        IChainBlock CreateFullDCSCalibrationBlock()
        {
            // insert Calibration extractor bevore the correction steps (directly beneath TrackData)
            IChainBlock calibrationExtractor = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<AjatCalibrationExtractorParameter, AjatCalibrationExtractor>("dcsCalibrationExtractor", new AjatCalibrationExtractorParameter()));

            // After CalibrationExtractor, resulting Projection Size is Cropped
            GateParameter imgContainerGateParameter = new GateParameter(GateParameter.GateType.FLOATIMAGE_GATE);
            IChainBlock imgContainerGate = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<GateParameter, Gate>("imgContainerGate", imgContainerGateParameter));
            var lutFilter = ConfigCreatorCommon.CreateComponentConfig<LUTFilterParameter, LUTCorrector>("calibLut", new LUTFilterParameter());
            imgContainerGate = imgContainerGate.Append(lutFilter);

            // The empty prefix gives this sink the same unprefixed naming as the other DCS storage
            // blocks.
            IChainBlock fileDataSink = ConfigCreatorCommon.CreateImageContainerDataSink("");
            imgContainerGate = imgContainerGate.Append(fileDataSink);

            // And Proposed Calib File
            GateParameter calibGateParameter = new GateParameter(GateParameter.GateType.AJATCALIB_GATE);
            IChainBlock calibGate = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<GateParameter, Gate>("calibGate", calibGateParameter));
            calibGate = calibGate.Append(ConfigCreatorCommon.CreateCalibrationFileDataSink("calib", CALIB_MAIN_TYPE.CALIB_2D_DCS, CALIB_SUB_TYPE.AJAT_PROP));

            // Both gate branches hang off the same extractor, so each receives whatever the
            // extractor passes on.
            return calibrationExtractor.AppendLeafs(new[] { imgContainerGate, calibGate }, true);
        }
    }
}
