/*
 * Computes coronal and axial float slices at a given position from a volume whose element type T
 * has no constraints.
 */
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DPEvaluation.Shared.InspectionImages
{
    public interface ISlicingAlgorithms
    {
        IVolumeSlice<float> ComputeCoronalSlice<T>(IVolume<T> volume, double slicePosition);

        IVolumeSlice<float> ComputeAxialSlice<T>(IVolume<T> volume, double slicePosition);
    }
}
