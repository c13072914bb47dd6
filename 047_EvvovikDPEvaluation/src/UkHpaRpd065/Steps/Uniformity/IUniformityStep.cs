/*
 * Computes a uniformity indicator from three float slices using a RegionOfInterestLayout, and also
 * receives a previous UniformityResult.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.Uniformity
{
    public interface IUniformityStep
    {
        /// <summary>
        /// renderRegionsOfInterest is optional and defaults to false.
        /// </summary>
        UniformityResult ComputeUniformityIndicator(
            IVolumeSlice<float> sliceAboveCenter,
            IVolumeSlice<float> sliceBelowCenter,
            IVolumeSlice<float> sliceBottom,
            RegionOfInterestLayout uniformityRois,
            UniformityResult previousResult,
            bool renderRegionsOfInterest = false);
    }
}
