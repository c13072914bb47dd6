/*
 * Produces a float coronal slice from a numeric volume at one slice position; unlike the axial
 * algorithms, it takes no structure offset.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using System;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.SlicingAlgorithms
{
    public interface ICoronalSlicingAlgorithm
    {
        IVolumeSlice<float> CreateSlice<T>(IVolume<T> volume, double slicePosition)
            where T : IComparable, IConvertible, IComparable<T>, IEquatable<T>, IFormattable;
    }
}
