/*
 * Takes an X-Z plane at a fixed Y from a volume as a float slice. The slice has width VolSizeX and
 * height VolSizeZ, with pixel spacing from the X and Z voxel sizes. The Y index comes from the
 * millimetre position relative to the Y origin, truncated toward zero; there is no structure
 * offset here. An index outside the volume is logged and raised as VolumeSlicingException. Rows
 * are written bottom-up, so the highest Z ends up in the first row of the slice.
 */
using System;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common.ExceptionHandling;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.SlicingAlgorithms
{
    public sealed class CoronalSlicingAlgorithm : ICoronalSlicingAlgorithm
    {
        public CoronalSlicingAlgorithm(global::Evvovik.DPEvaluation.Common.Logging.ILoggingService<CoronalSlicingAlgorithm> log = null)
        {
            Log = log ?? new global::Evvovik.DPEvaluation.Common.Logging.LoggingService<CoronalSlicingAlgorithm>();
        }

        private global::Evvovik.DPEvaluation.Common.Logging.ILoggingService<CoronalSlicingAlgorithm> Log { get; }

        /// <inheritdoc />
        public IVolumeSlice<float> CreateSlice<T>(IVolume<T> volume, double slicePosition)
            where T : IComparable, IComparable<T>, IConvertible, IEquatable<T>, IFormattable
        {
            var coronalSlice = new VolumeSlice<float>(volume.VolSizeX, volume.VolSizeZ, 0, VolumeSliceOrientation.Coronal)
            {
                PixelSize = new PixelSize(volume.VolParameter.VoxelSizeX, volume.VolParameter.VoxelSizeZ),
                VolumeParameter = volume.VolParameter
            };

            // Example: position 20, origin 0, voxel 0.5 gives index 40; 20.2 gives 40.4, which
            // truncates to 40.
            var slicePosY = (int)((slicePosition - volume.VolParameter.Origin[1]) / volume.VoxelSizeY);
            Log.Info($"slicePosY: {slicePosition}  originY: {volume.VolParameter.Origin[1]}  -> slicePosY: {slicePosY}");
            // The range check is the only guard; a negative index below -1 or one at or beyond
            // VolSizeY throws.
            if (slicePosY >= 0 && slicePosY < volume.VolSizeY)
            {
                var sliceData = coronalSlice.Data;
                for (int i = 0; i < coronalSlice.Width; i++)
                {
                    for (int j = 0; j < coronalSlice.Height; j++)
                    {
                        // Flips Z vertically. Example: with Height 100, j = 0 (the lowest Z) goes
                        // to row 99 and j = 99 goes to row 0. The loop order does not matter,
                        // because each pixel is written once.
                        sliceData[(coronalSlice.Height - 1 - j) * coronalSlice.Width + i] =
                            Convert.ToSingle(volume.At(i, slicePosY, j));
                    }
                }
            }
            else
            {
                var message = $"Could not generate coronal slice from volume (slicePosY = {slicePosY})";
                Log.Error(message);
                throw new VolumeSlicingException(message);
            }

            return coronalSlice;
        }
    }
}
