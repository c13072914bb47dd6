using System;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Shared;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Steps.ContrastScaleAndNoise
{
    /// <summary>
    /// Calculation logic for the ContrastScaleAndNoise step.
    /// </summary>
    public interface IContrastScaleAndNoiseStep
    {
        /// <summary>
        /// Compute Contrast Scale and Noise.
        /// </summary>
        /// <param name="sagittalSlice">Volume slice for the evaluation.</param>
        /// <param name="contrastRois">Type of input parameter.</param>
        /// <param name="attenuationFactors">Type of input parameter.</param>
        /// <returns>ContrastScale and Noise results.</returns>
        ContrastScaleAndNoiseResult ComputeContrastScaleAndNoise(IVolumeSlice<float> sagittalSlice, 
            ContrastRegionsOfInterest contrastRois, ContrastAttenuationFactors attenuationFactors);
    }
}
