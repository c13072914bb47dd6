/*
 * Computes float non-axial slices from a numeric volume, given a kernel region of interest and an
 * offset.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.NonAxialSlicing
{
    public interface INonAxialSlicingStep
    {
        NonAxialSlicingResult<float> ComputeVolumeSlices<T>(IVolume<T> volume, RoiBaseClass kernel, double offset) where T : System.IComparable, System.IConvertible, System.IComparable<T>, System.IEquatable<T>, System.IFormattable;
    }
}
