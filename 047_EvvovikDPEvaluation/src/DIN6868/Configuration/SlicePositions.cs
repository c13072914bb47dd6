using System.Collections.Generic;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.DIN6868.Configuration
{
    /// <summary>
    /// An inspection slice position settings provider service.
    /// </summary>
    /// <seealso cref="Evvovik.DPEvaluation.DIN6868.Configuration.IInspectionSlicePositions" />
    public sealed class SlicePositions : IInspectionSlicePositions, IAxialSlicePositions
    {
        /// <summary>
        /// Gets the inspection dependant slice position at the Z-axis.
        /// </summary>
        /// <value>
        /// The axial slice position Z.
        /// </value>
        public double AxialSlicePositionZ { get; }

        /// <summary>
        /// Gets the inspection dependant slice position at the y-axis.
        /// </summary>
        /// <value>
        /// The coronal slice position y.
        /// </value>
        public double CoronalSlicePositionY { get; } = 10;

        /// <summary>
        /// Gets the inspection dependant slice position at the X-Axis.
        /// </summary>
        /// <value>
        /// The sagittal slice position x.
        /// </value>
        public double SagittalSlicePositionX { get; } = -10;

        /// <summary>
        /// Gets the inspection dependant slice positions at the Z-axis.
        /// </summary>
        /// <value>
        /// The inspection slices axial positions z.
        /// </value>
        public IEnumerable<double> InspectionSlicesAxialPositionsZ { get; } = new[]
        {
            30, 25, 20, 15, 4.8, 3.2, 1.6, 0, -1.6, -3.2, -4.8, -15.0, -20.0, -25.0, -30.0
        };

        /// <summary>
        /// Gets the inspection dependant slice position for the homogeneity measurement at the Z-axis.
        /// </summary>
        /// <value>
        /// The homogeneity axial slice position z.
        /// </value>
        public double HomogeneityAxialSlicePositionZ { get; } = -25;

        /// <summary>
        /// Only E17 moves the homogeneity slice to 15 and the coronal slice to -10; other sizes
        /// keep -25 and 10.
        /// </summary>
        public SlicePositions(VolumeSize volumeSize)
        {
            if (volumeSize == VolumeSize.Vol_5x5)
            {
                HomogeneityAxialSlicePositionZ = 15;
                CoronalSlicePositionY = -10;
            }
        }
    }
}
