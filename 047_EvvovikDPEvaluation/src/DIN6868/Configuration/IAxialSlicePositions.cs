namespace Evvovik.DPEvaluation.DIN6868.Configuration
{
    /// <summary>
    /// Axial slice positions used by the DIN steps.
    /// </summary>
    public interface IAxialSlicePositions
    {
        /// <summary>
        /// Axial slice position (in Z).
        /// </summary>
        double AxialSlicePositionZ { get; }
        /// <summary>
        /// Homogeneity (axial) slice position (in Z).
        /// </summary>
        double HomogeneityAxialSlicePositionZ { get; }
    }
}
