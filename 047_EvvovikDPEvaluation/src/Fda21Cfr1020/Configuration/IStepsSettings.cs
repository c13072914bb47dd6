using Evvovik.DPEvaluation.Shared;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Configuration
{
    /// <summary>
    /// Represents settings (and values) of the FDA 21CFR1020 steps.
    /// </summary>
    public interface IStepsSettings
    {
        /// <summary>
        /// Factors to attenuate contrasts for all three rings of the 21CFR Phantom.
        /// </summary>
        ContrastAttenuationFactors ContrastAttenuationFactors { get; }
        /// <summary>
        /// Minimum variation of two peaks in ROI detection in 21CFR step.
        /// </summary>
        double MinVariationThreshold { get; }
        /// <summary>
        /// Minimum threshold for MTF10 in 21CFR step.
        /// </summary>
        double MinGVOffset { get; }
        /// <summary>
        /// Renders Regions of interest for evaluation debugging.
        /// </summary>
        bool RenderRegionsOfInterest { get; }
        /// <summary>
        /// Sagittal slice position for 21CFR Acceptance steps.
        /// </summary>
        double SagittalSlicePosition { get; }
    }
}
