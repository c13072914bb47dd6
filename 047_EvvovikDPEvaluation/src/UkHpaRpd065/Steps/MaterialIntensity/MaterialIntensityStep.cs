/*
 * Measures the mean intensity of air, PMMA and PVC in ROIs of one slice through a native wrapper.
 * It fills quality parameters from defaults chosen by volume size and logs each value against its
 * acceptance. Each material is processed in turn: its mean is taken and logged, and then its ROI
 * is passed to RenderROIToImage before the next material starts.
 */
using System;

using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.PhantomDIN;
using Evvovik.DPEvaluation.Shared.Extensions;
using Evvovik.DPEvaluation.UkHpaRpd065.Configuration;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.MaterialIntensity
{
    public sealed class MaterialIntensityStep : IMaterialIntensityStep
    {
        public MaterialIntensityStep(
            VolumeSize volumeSize,
            ILoggingService<MaterialIntensityStep> log = null,
            IPhantomDINWrapper nativeWrapper = null,
            IQualityParameterDefaults parameterDefaults = null)
        {
            Log = log ?? new LoggingService<MaterialIntensityStep>();
            NativeWrapper = nativeWrapper ?? new PhantomDINWrapper();
            ParameterDefaults = parameterDefaults ?? new QualityParameterDefaults(volumeSize);
        }

        private ILoggingService<MaterialIntensityStep> Log { get; }

        private IPhantomDINWrapper NativeWrapper { get; }

        private IQualityParameterDefaults ParameterDefaults { get; }

        /// <summary>
        /// previousResult may be null or may lack a material; in that case the parameter keeps its
        /// default reference. Otherwise the prior measured value becomes the new reference.
        /// Example: a prior air value of 120 makes 120 the air reference.
        /// </summary>
        public MaterialIntensityResult ComputeImageMeans(
            global::Evvovik.DataProcessing.Base.Interfaces.IVolumeSlice<float> slice,
            RoiBaseClass roiAir,
            RoiBaseClass roiPMMA,
            RoiBaseClass roiPVC,
            MaterialIntensityResult previousResult)
        {
            try
            {
                var meanAir = NativeWrapper.CalcMean(slice, roiAir);

                var param = ParameterDefaults.IntensityAir();

                param.Reference = previousResult?.Air?.Value ?? param.Reference;
                param.Value = meanAir;
                Log.Info($"air intensity: {param.PrettyPrintAcceptance(meanAir)}");

                // Each CalcMean runs before the RenderROIToImage call for its own ROI on the same
                // slice; keep this order when editing.
                NativeWrapper.RenderROIToImage(slice, roiAir);

                var meanPMMA = NativeWrapper.CalcMean(slice, roiPMMA);
                var paramPMMA = ParameterDefaults.IntensityPMMA();
                paramPMMA.Reference = previousResult?.PMMA?.Value ?? paramPMMA.Reference;
                paramPMMA.Value = meanPMMA;
                Log.Info($"PMMA intensity: {paramPMMA.PrettyPrintAcceptance(meanPMMA)}");

                NativeWrapper.RenderROIToImage(slice, roiPMMA);

                var meanPVC = NativeWrapper.CalcMean(slice, roiPVC);
                var paramPVC = ParameterDefaults.IntensityPVC();
                paramPVC.Reference = previousResult?.PVC?.Value ?? paramPVC.Reference;
                paramPVC.Value = meanPVC;
                Log.Info($"PVC intensity: {paramPVC.PrettyPrintAcceptance(meanPVC)}");

                NativeWrapper.RenderROIToImage(slice, roiPVC);

                return new MaterialIntensityResult(param, paramPMMA, paramPVC);
            }
            catch (Exception exc)
            {
                Log.Error(exc, $"Unexpected exception computing the contrast scale and noise quality parameters: " + exc.Message);
                // Any failure, including one from the native wrapper, yields a failed result built
                // from the exception instead of a throw.
                return new MaterialIntensityResult(exc);
            }
        }
    }
}
