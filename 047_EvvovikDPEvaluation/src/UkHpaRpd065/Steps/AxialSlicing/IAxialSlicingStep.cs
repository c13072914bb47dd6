/*
 * Computes a set of float axial slices from a numeric volume, using a Z structure offset and an
 * array of offsets.
 */
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.AxialSlicing
{
    public interface IAxialSlicingStep
    {
        AxialSlicingResult<float> ComputeAxialVolumeSlices<T>(IVolume<T> volume, double structureOffsetZ, double[] offsets) where T : System.IComparable, System.IConvertible, System.IComparable<T>, System.IEquatable<T>, System.IFormattable;
    }
}
