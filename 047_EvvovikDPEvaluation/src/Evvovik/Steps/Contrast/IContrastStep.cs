/*
 * Takes one float sagittal slice and a set of contrast regions of interest and returns a
 * ContrastResult.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Evvovik.Steps.Contrast
{
    public interface IContrastStep
    {
        ContrastResult ComputeContrast(IVolumeSlice<float> sagittalSlice, ContrastRegionsOfInterest contrastRois);
    }
}
