/*
 * Holds the slice positions used to cut and annotate the volume: sagittal X, coronal Y, three
 * axial Z positions and fifteen axial inspection positions. Of these, only the coronal Y depends
 * on the volume size.
 */
namespace Evvovik.DPEvaluation.UkHpaRpd065.Configuration
{
    using System.Collections.Generic;
    using Phobos.Common.DefinitionTypes;

    /// <summary>
    /// Implements the IInspectionSlicePositions and IAxialSlicePositions interfaces.
    /// </summary>
    public sealed class SlicePositions : IInspectionSlicePositions, IAxialSlicePositions
    {
        /// <summary>
        /// Parametrizes a new instance of <see cref="SlicePositions"/>.
        /// </summary>
        /// <param name="volumeSize">Current <see cref="VolumeSize"/></param>
        public SlicePositions(VolumeSize volumeSize)
        {
            // The property initializer sets the coronal Y to 10 before this body runs; Vol_11x10
            // and Vol_8x8 move it to -10, while Vol_17x13 and any other size keep 10.
            if (volumeSize == VolumeSize.Vol_11x10)
            {
                // Because the property has a public setter, a caller can still change this value
                // after construction.
                this.CoronalSlicePositionY = -10;
            }

            if (volumeSize == VolumeSize.Vol_8x8)
            {
                this.CoronalSlicePositionY = -10;
            }
        }

        /// <inheritdoc cref="IInspectionSlicePositions.CoronalSlicePositionY"/>
        public double CoronalSlicePositionY { get; set; } = 10;

        /// <inheritdoc cref="IInspectionSlicePositions.SagittalSlicePositionX"/>
        public double SagittalSlicePositionX { get; } = -10;

        /// <inheritdoc cref="IAxialSlicePositions.MultipleAxialPositionsZ"/>
        public double[] MultipleAxialPositionsZ { get; } =
        {
            20,
            -20,
            -31
        };

        /// <inheritdoc cref="IInspectionSlicePositions.InspectionSlicesAxialPositionsZ"/>
        public IEnumerable<double> InspectionSlicesAxialPositionsZ { get; } = new double[]
        {
            30, 25, 20, 15, 4.8, 3.2, 1.6, 0, -1.6, -3.2, -4.8, -15, -20, -25, -30
        };
    }
}
