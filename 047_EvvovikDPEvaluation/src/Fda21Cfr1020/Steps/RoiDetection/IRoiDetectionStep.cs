using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common.DefinitionTypes;
using Evvovik.DPEvaluation.Shared;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Steps.RoiDetection
{
    /// <summary>
    /// Detects all ROIs which could not be predefined (due to scattering first or last element).
    /// </summary>
    public interface IRoiDetectionStep
    {
        /// <summary>
        /// Compute all remaining ROIs. Due to scattering the first or last Element was not detectable by predefined rois.
        /// </summary>
        /// <param name="sagittalSlice">Volume slice for the evaluation.</param>
        /// <param name="volumeSize">Used Fda21Cfr1020 phantom.</param>
        /// <param name="minVariationThreshold">Minimum variation of two peaks in ROI detection in 21CFR step.</param>
        /// <param name="minGVOffset">Minimum threshold for MTF10 in 21CFR step.</param>
        /// <param name="renderRegionsOfInterest">Render roi for evaluation debugging</param>
        /// <returns>Fda21Cfr1020 contrast ROIs and threshold ROI.</returns>
        RoiDetectionResult DetectRegionsOfInterest(IVolumeSlice<float> sagittalSlice, VolumeSize volumeSize, 
            double minVariationThreshold, double minGVOffset, bool renderRegionsOfInterest);
    }
}
