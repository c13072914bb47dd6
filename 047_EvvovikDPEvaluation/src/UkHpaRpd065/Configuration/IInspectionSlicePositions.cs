/*
 * Adds one coronal Y position, one sagittal X position and a separate set of inspection axial Z
 * positions to the inherited axial positions.
 */
using System.Collections.Generic;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Configuration
{
    public interface IInspectionSlicePositions: IAxialSlicePositions
    {
        double CoronalSlicePositionY { get; }
        double SagittalSlicePositionX { get; }
        IEnumerable<double> InspectionSlicesAxialPositionsZ { get; }
    }
}
