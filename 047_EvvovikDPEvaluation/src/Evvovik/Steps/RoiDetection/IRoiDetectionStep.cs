/*
 * Detects regions of interest on a float sagittal slice; the two thresholds and the render flag
 * match fields of IStepsSettings.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.Evvovik.Steps.RoiDetection
{
    public interface IRoiDetectionStep
    {
        RoiDetectionResult DetectRegionsOfInterest(IVolumeSlice<float> sagittalSlice, VolumeSize volumeSize, double minVariationThreshold, double minGVOffset, bool renderRegionsOfInterest);
    }
}
