namespace Evvovik.DPEvaluation.Evvovik.Configuration
{
    /// <summary>
    /// Thresholds and slice position used by the Evvovik measurement steps.
    /// </summary>
    public interface IStepsSettings
    {
        double MinVariationThreshold { get; }
        double MinGVOffset { get; }
        double SagittalSlicePosition { get; }
        /// <summary>
        /// When set, steps draw their regions into output images for inspection.
        /// </summary>
        bool RenderRegionsOfInterest { get; }
    }
}
