using System;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps
{
    /// <summary>
    /// Represents data to be acquired from an DIN exposure for a full Evaluation step
    /// </summary>
    public interface IStepsExposureData<T> where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
    {
        /// <summary>
        /// Rotated volume.
        /// </summary>
        IVolume<T> RotatedVolume { get; }
        /// <summary>
        /// Calculate dose.
        /// </summary>
        double MeanMeasuredDose { get; }
        /// <summary>
        /// The structure element (bead) offset for the given <see cref="IVolume{T}"/> from world-coordinates center (in Z).
        /// </summary>
        double StructureElementOffsetZ { get; }
    }
}
