/*
 * Computes the contrast-scale and noise quality parameters of a sagittal slice through the native
 * wrapper. Contrast scale is computed first because the noise call takes it as input. Each value
 * is stored in a fresh parameter from the defaults, its acceptance is logged, and both go into one
 * result. Any exception is logged and turned into an error result instead of propagating, so
 * callers must check the result rather than catch.
 */
using System;

using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.Fda21Cfr1020.Configuration;
using Evvovik.DPEvaluation.Shared;
using Evvovik.DPEvaluation.Shared.Extensions;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Steps.ContrastScaleAndNoise
{
    public sealed class ContrastScaleAndNoiseStep : IContrastScaleAndNoiseStep
    {
        /// <summary>
        /// The volume size is used only when no parameter defaults are passed in, to build
        /// QualityParameterDefaults for that size.
        /// </summary>
        public ContrastScaleAndNoiseStep(
            VolumeSize volumeSize,
            ILoggingService<ContrastScaleAndNoiseStep> log = null,
            I21Cfr1020Wrapper nativeWrapper = null,
            IQualityParameterDefaults parameterDefaults = null)
        {
            Log = log ?? new LoggingService<ContrastScaleAndNoiseStep>();
            NativeWrapper = nativeWrapper ?? new Fda21Cfr1020Wrapper();
            ParameterDefaults = parameterDefaults ?? new QualityParameterDefaults(volumeSize);
        }

        private ILoggingService<ContrastScaleAndNoiseStep> Log { get; }

        private I21Cfr1020Wrapper NativeWrapper { get; }

        private IQualityParameterDefaults ParameterDefaults { get; }

        public ContrastScaleAndNoiseResult ComputeContrastScaleAndNoise(IVolumeSlice<float> sagittalSlice, ContrastRegionsOfInterest contrastRois, ContrastAttenuationFactors attenuationFactors)
        {
            try
            {
                // Calling the factories yields new parameter objects for this call, so setting
                // Value below does not touch other computations.
                var contrastScaleParameter = ParameterDefaults.ContrastScaleQuality();
                var noiseParameter = ParameterDefaults.NoiseQuality();

                // calculate and log the contrast scale
                var contrastScale = NativeWrapper.CalcContrastScale(sagittalSlice, contrastRois.Pom, attenuationFactors.Pom, contrastRois.Pa6, attenuationFactors.Pa6);
                contrastScaleParameter.Value = contrastScale;
                // PrettyPrintAcceptance compares the unrounded value with the reference and
                // tolerances; it only produces the log text and leaves the parameter unchanged.
                Log.Info("contrast scale check: " + contrastScaleParameter.PrettyPrintAcceptance(contrastScale));

                // calculate and log the noise
                var noise = NativeWrapper.CalcNoise(sagittalSlice, contrastRois.Pom, attenuationFactors.Pom, contrastScale);
                noiseParameter.Value = noise;
                Log.Info("noise check: " + noiseParameter.PrettyPrintAcceptance(noise));

                // return the results
                return new ContrastScaleAndNoiseResult(contrastScaleParameter, noiseParameter);
            }
            catch (Exception e)
            {
                // something weird happened inside the native code - return an error result
                Log.Error(e, "Unexpected exception computing the contrast scale and noise quality parameters: " + e.Message);
                // The try block also covers the parameter factories and the info logging, so a
                // failure there ends up here as well, not only failures in the native calls.
                return new ContrastScaleAndNoiseResult(e);
            }
        }
    }
}
