/*
 * Produces a float axial slice from a volume of any numeric element type, taking a slice position
 * and a structure offset.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using System;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.SlicingAlgorithms
{
    public interface IAveragedAxialSlicingAlgorithm
    {
        IVolumeSlice<float> CreateSlice<T>(IVolume<T> volume, double slicePosition, double structureOffset)
            where T : IComparable, IConvertible, IComparable<T>, IEquatable<T>, IFormattable;
    }
}
