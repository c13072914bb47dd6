using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Shared;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Steps.MeanReferenceMaterial
{
    /// <summary>
    /// Calculation logic for the MeanReferenceMaterial step.
    /// </summary>
    public interface IMeanReferenceMaterialStep
    {
        /// <summary>
        /// Compute Mean Reference Material Values.
        /// </summary>
        /// <param name="sagittalSlice">Volume slice for the evaluation.</param>
        /// <param name="contrastRegionsOfInterest">Types of the input parameters.</param>
        /// <returns>Mean material values.</returns>
        MeanReferenceMaterialResult ComputeMeanReferenceMaterial(IVolumeSlice<float> sagittalSlice, 
            ContrastRegionsOfInterest contrastRegionsOfInterest);
    }
}
