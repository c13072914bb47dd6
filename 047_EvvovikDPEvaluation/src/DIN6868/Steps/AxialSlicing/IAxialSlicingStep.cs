using System;
using System.Linq;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DPEvaluation.DIN6868.Steps.AxialSlicing
{
    /// <summary>
    /// Creates 3 axial slice (from the input Volume) at three different postions.
    /// </summary>
    public interface IAxialSlicingStep
    {
        /// <summary>
        /// Computes the axial volume slice from the rotated main volume. (Lower/Upper position for MTF, center for CNR and Averaged in focal point for Spatial Resolution)
        /// </summary>
        /// <typeparam name="T">Volume precision. Either uint16 or float.</typeparam>
        /// <param name="volume">Already rotated volume data.</param>
        /// <param name="structureOffsetZ">The structure element (bead) offset for the given <see cref="IVolume{T}"/> from world-coordinates center (in Z). </param>
        /// <param name="positionZ">Axial slice position.</param>
        /// <param name="homogeneityPositionZ">Homogeneity (Axial) slice position.</param>
        AxialSlicingResult<float> ComputeAxialVolumeSlices<T>(IVolume<T> volume, double structureOffsetZ, double positionZ, double homogeneityPositionZ)
            where T : IComparable, IComparable<T>, IConvertible, IEquatable<T>, IFormattable;
    }
}
