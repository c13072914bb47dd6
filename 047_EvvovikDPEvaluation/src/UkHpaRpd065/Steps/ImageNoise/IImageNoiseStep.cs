/*
 * Computes image noise from three float slices (above center, below center and bottom) using one
 * shared region of interest, and also receives a previous ImageNoiseResult.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.ImageNoise
{
    public interface IImageNoiseStep
    {
        ImageNoiseResult ComputeImageNoise(
            IVolumeSlice<float> sliceAboveCenter,
            IVolumeSlice<float> sliceBelowCenter,
            IVolumeSlice<float> sliceBottom,
            RoiBaseClass roi,
            ImageNoiseResult previousCheckResult);
    }
}
