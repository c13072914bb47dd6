/*
 * Takes a Y-Z plane at a fixed X from a volume as a float slice. The slice has width VolSizeY and
 * height VolSizeZ, with pixel spacing from the Y and Z voxel sizes. The X index is the millimetre
 * position minus the X origin, divided by the X voxel size and truncated toward zero. An index
 * outside the volume is logged and raised as VolumeSlicingException. As in the coronal slice, Z is
 * flipped so the highest layer is the top row.
 */
using System;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common.ExceptionHandling;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.SlicingAlgorithms
{
    public sealed class SagittalSlicingAlgorithm : ISagittalSlicingAlgorithm
    {
        public SagittalSlicingAlgorithm(global::Evvovik.DPEvaluation.Common.Logging.ILoggingService<SagittalSlicingAlgorithm> log = null)
        {
            Log = log ?? new global::Evvovik.DPEvaluation.Common.Logging.LoggingService<SagittalSlicingAlgorithm>();
        }

        private global::Evvovik.DPEvaluation.Common.Logging.ILoggingService<SagittalSlicingAlgorithm> Log { get; }

        /// <inheritdoc />
        public IVolumeSlice<float> CreateSlice<T>(IVolume<T> volume, double slicePosition)
            where T : IComparable, IComparable<T>, IConvertible, IEquatable<T>, IFormattable
        {
            var sagittalSlice = new VolumeSlice<float>(volume.VolSizeY, volume.VolSizeZ, 0, VolumeSliceOrientation.Sagittal)
            {
                PixelSize = new PixelSize(volume.VoxelSizeY, volume.VoxelSizeZ),
                VolumeParameter = volume.VolParameter
            };

            // Example: position 15, origin 5, voxel 0.4 gives (15-5)/0.4 = 25, so plane X = 25; a
            // quotient of 25.9 still gives 25.
            var slicePosX = (int)((slicePosition - volume.Origin[0]) / volume.VoxelSizeX);
            Log.Info($"slicePosX: {slicePosition}  originX: {volume.Origin[0]}  -> slicePosX: {slicePosX}");
            // An index below 0 or at or beyond VolSizeX is rejected, so volume.At is never called
            // with an out-of-range X.
            if (slicePosX >= 0 && slicePosX < volume.VolSizeX)
            {
                var sliceData = sagittalSlice.Data;
                for (int i = 0; i < sagittalSlice.Width; i++)
                {
                    for (int j = 0; j < sagittalSlice.Height; j++)
                    {
                        // Column i is the Y index and row Height-1-j is the Z index flipped.
                        // Example: with Height 50, Z = 0 goes to row 49.
                        sliceData[(sagittalSlice.Height - 1 - j) * sagittalSlice.Width + i] =
                            Convert.ToSingle(volume.At(slicePosX, i, j));
                    }
                }
            }
            else
            {
                var message = $"Could not generate sagittal slice from volume (slicePosX = {slicePosX})";
                Log.Error(message);
                throw new VolumeSlicingException(message);
            }

            return sagittalSlice;
        }
    }
}
