/*
 * Computes image means on one float slice within separate air, PMMA and PVC regions, with a
 * previous MaterialIntensityResult passed in.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.MaterialIntensity
{
    public interface IMaterialIntensityStep
    {
        MaterialIntensityResult ComputeImageMeans(
           IVolumeSlice<float> slice,
           RoiBaseClass roiAir,
           RoiBaseClass roiPMMA,
           RoiBaseClass roiPVC,
           MaterialIntensityResult previousResult);
    }
}
