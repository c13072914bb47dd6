/*
 * Measures image noise inside one ROI on three slices through the native PhantomDIN wrapper and
 * wraps the results in an ImageNoiseResult. Each parameter starts from the defaults configured for
 * the volume size. Its reference comes from the previous result's value when one is passed.
 * Otherwise the reference is the value just measured, so a first run becomes its own baseline.
 * After each slice is measured, the ROI is drawn onto it. Any exception is logged and returned as
 * an invalid result rather than rethrown.
 */
using System;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.PhantomDIN;
using Evvovik.DPEvaluation.Shared.Extensions;
using Evvovik.DPEvaluation.UkHpaRpd065.Configuration;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.ImageNoise
{
    public sealed class ImageNoiseStep : IImageNoiseStep
    {
        /// <summary>
        /// A null collaborator falls back to the concrete logger, native wrapper or defaults.
        /// volumeSize is read only when no parameterDefaults is supplied.
        /// </summary>
        public ImageNoiseStep(VolumeSize volumeSize, ILoggingService<ImageNoiseStep> log = null, 
            IPhantomDINWrapper nativeWrapper = null, IQualityParameterDefaults parameterDefaults = null)
        {
            Log = log ?? new LoggingService<ImageNoiseStep>();
            NativeWrapper = nativeWrapper ?? new PhantomDINWrapper();
            ParameterDefaults = parameterDefaults ?? new QualityParameterDefaults(volumeSize);
        }

        private ILoggingService<ImageNoiseStep> Log { get; }
        private IPhantomDINWrapper NativeWrapper { get; }
        private IQualityParameterDefaults ParameterDefaults { get; }


        public ImageNoiseResult ComputeImageNoise(IVolumeSlice<float> sliceAboveCenter,
            IVolumeSlice<float> sliceBelowCenter, IVolumeSlice<float> sliceBottom, RoiBaseClass roi,
            ImageNoiseResult previousResult)
        {
            try
            {
                // True when there is no previous result. In that case each reference is replaced
                // by the current measurement: a noise of 4.2 gives Reference 4.2 and Value 4.2.
                var previousComparisonComputed = previousResult == null;

                var noiseAboveCenterParam = ParameterDefaults.NoiseQualityAboveCenter();
                // With a previous result, its stored value becomes this reference. The default
                // reference survives only if the chain yields null.
                noiseAboveCenterParam.Reference = previousResult?.NoiseAboveCenter?.Value ?? noiseAboveCenterParam.Reference;
                var noiseAboveCenter = NativeWrapper.CalcNoise(sliceAboveCenter, roi);
                if (previousComparisonComputed)
                {
                    noiseAboveCenterParam.Reference = noiseAboveCenter;
                }

                noiseAboveCenterParam.Value = noiseAboveCenter;
                Log.Info("noise check: " + noiseAboveCenterParam.PrettyPrintAcceptance(noiseAboveCenter));
                // The ROI is drawn only after CalcNoise has read this slice.
                NativeWrapper.RenderROIToImage(sliceAboveCenter, roi);

                var noiseBelowCenterParam = ParameterDefaults.NoiseQualityBelowCenter();
                // Same pattern as above, for the below-centre slice and its own default parameter.
                noiseBelowCenterParam.Reference = previousResult?.NoiseBelowCenter?.Value ?? noiseBelowCenterParam.Reference;
                var noiseBelowCenter = NativeWrapper.CalcNoise(sliceBelowCenter, roi);
                if (previousComparisonComputed)
                {
                    noiseBelowCenterParam.Reference = noiseBelowCenter;
                }

                noiseBelowCenterParam.Value = noiseBelowCenter;
                Log.Info("noise check: " + noiseBelowCenterParam.PrettyPrintAcceptance(noiseBelowCenter));
                NativeWrapper.RenderROIToImage(sliceBelowCenter, roi);

                var noiseBottomParam = ParameterDefaults.NoiseQualityBottom();
                // Same pattern again for the bottom slice. The same ROI is used for all three
                // slices.
                noiseBottomParam.Reference = previousResult?.NoiseBottom?.Value ?? noiseBottomParam.Reference;
                var noiseBottom = NativeWrapper.CalcNoise(sliceBottom, roi);
                if (previousComparisonComputed)
                {
                    noiseBottomParam.Reference = noiseBottom;
                }
                noiseBottomParam.Value = noiseBottom;
                
                Log.Info("noise check: " + noiseBottomParam.PrettyPrintAcceptance(noiseBottom));
                NativeWrapper.RenderROIToImage(sliceBottom, roi);

                // No validation messages are passed, so every result returned here has IsValid
                // true.
                return new ImageNoiseResult(noiseAboveCenterParam, noiseBelowCenterParam, noiseBottomParam);
            }
            catch (Exception e)
            {
                Log.Error(e, "Unexpected exception computing the noise quality parameters: " + e.Message);
                return new ImageNoiseResult(e);
            }
        }
    }
}
