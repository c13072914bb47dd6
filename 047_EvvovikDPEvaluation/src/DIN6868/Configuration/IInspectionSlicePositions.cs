using System.Collections.Generic;

namespace Evvovik.DPEvaluation.DIN6868.Configuration
{
    /// <summary>
    /// Slice positions used for the inspection image.
    /// </summary>
    public interface IInspectionSlicePositions : IAxialSlicePositions
    {
        /// <summary>
        /// Coronal slice position (in Y).
        /// </summary>
        double CoronalSlicePositionY { get; }
        /// <summary>
        /// Sagittal slice position (in X).
        /// </summary>
        double SagittalSlicePositionX { get; }
        /// <summary>
        /// Axial positions (in Z) of the inspection slices.
        /// </summary>
        IEnumerable<double> InspectionSlicesAxialPositionsZ { get; }
    }
}
