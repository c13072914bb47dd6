using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Shared.IO;
using Evvovik.Acquisition.Common.Defines.Media;

namespace Evvovik.DPEvaluation.Shared.InspectionImages
{
    public sealed class SlicingAlgorithms : ISlicingAlgorithms
    {
        public IVolumeSlice<float> ComputeCoronalSlice<T>(IVolume<T> volume, double slicePosition) 
        {
            // slicePosition is a fraction of the volume extent along X, the axis a coronal slice is
            // fixed on; 0.5 on 400 slices picks index 200.
            // Values at or above 1.0 reach past the last index.
            IVolumeSlice<T> slice = volume.GetSlice((int)(slicePosition * volume.VolSizeX), VolumeSliceOrientation.Coronal);

            // A float slice is returned as is; any other type is converted, and the result is cast
            // to VolumeSlice<float>.
            return slice is IVolumeSlice<float> castSlice ? castSlice : (VolumeSlice<float>)ImageGenericConverter.ConvertImage<T, float>(slice);
        }

        public IVolumeSlice<float> ComputeAxialSlice<T>(IVolume<T> volume, double slicePosition)
        {
            IVolumeSlice<T> slice = volume.GetSlice((int)(slicePosition * volume.VolSizeZ), VolumeSliceOrientation.Axial);

            return slice is IVolumeSlice<float> castSlice ? castSlice : (VolumeSlice<float>)ImageGenericConverter.ConvertImage<T, float>(slice);
        }
    }
}
