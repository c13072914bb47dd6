/*
 * Has the same signature as the averaged variant: a numeric volume, a slice position and a
 * structure offset go in, and a float slice comes out.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using System;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.SlicingAlgorithms
{
    public interface IAxialSlicingAlgorithm
    {
        IVolumeSlice<float> CreateSlice<T>(IVolume<T> volume, double slicePosition, double structureOffset)
            where T : System.IComparable, IConvertible, IComparable<T>, IEquatable<T>, IFormattable;
    }
}
