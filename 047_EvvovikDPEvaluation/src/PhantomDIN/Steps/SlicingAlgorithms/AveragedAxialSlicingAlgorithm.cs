/*
 * Builds an axial slice by averaging consecutive Z layers that together span at most 1 mm around a
 * target position. It derives the layer count from the Z voxel size and allocates a float slice
 * with the volume's X/Y size and spacing. It then finds the centre layer from position, structure
 * offset and Z origin, sums the layers and divides by their count. A Z voxel size above 1 mm, or
 * any slab layer outside the volume, is logged and raised as VolumeSlicingException.
 */
using System;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.Phobos.Common.ExceptionHandling;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.SlicingAlgorithms
{
    public sealed class AveragedAxialSlicingAlgorithm : IAveragedAxialSlicingAlgorithm
    {
        /// <summary>
        /// Target slab thickness in millimetres; it caps how many layers are averaged.
        /// </summary>
        private const double AveragedSliceThicknessMM = 1.0;

        public AveragedAxialSlicingAlgorithm(ILoggingService<AveragedAxialSlicingAlgorithm> log = null)
        {
            Log = log ?? new LoggingService<AveragedAxialSlicingAlgorithm>();
        }

        private ILoggingService<AveragedAxialSlicingAlgorithm> Log { get; }

        /// <inheritdoc />
        public IVolumeSlice<float> CreateSlice<T>(IVolume<T> volume, double slicePosition,
            double structureOffset)
            where T : IComparable, IComparable<T>, IConvertible, IEquatable<T>, IFormattable
        {
            // Floor means the slab is never thicker than 1 mm. Example: voxel 0.3 gives 3 layers
            // (0.9 mm). A voxel larger than 1 mm gives 0 layers, which cannot be averaged.
            var numSlicesToAverage = (int)Math.Floor(AveragedSliceThicknessMM / volume.VolParameter.VoxelSizeZ);
            // Fewer than one layer means the voxel size is larger than the slab, so there is
            // nothing to average.
            if (numSlicesToAverage < 1)
            {
                var thicknessMessage = $"Could not generate averaged axial slice from volume (voxelSizeZ = {volume.VolParameter.VoxelSizeZ})";
                Log.Error(thicknessMessage);
                throw new VolumeSlicingException(thicknessMessage);
            }
            var axialSlice = new VolumeSlice<float>(volume.VolSizeX, volume.VolSizeY, 0, VolumeSliceOrientation.Axial)
            {
                PixelSize = new PixelSize(volume.VolParameter.VoxelSizeX, volume.VolParameter.VoxelSizeY),
                VolumeParameter = volume.VolParameter
            };
            // The cast truncates toward zero: a quotient of 10.7 gives layer 10, and -0.4 gives 0,
            // so a position just before the origin still maps to the first layer.
            var slicePosZ = (int)((slicePosition + structureOffset - volume.VolParameter.Origin[2]) / volume.VoxelSizeZ);
            // Centres the slab on slicePosZ. Example: layer 10 with 3 layers gives start 9, so
            // layers 9 to 11 are used. With 4 layers the start is 8, so layers 8 to 11 are used:
            // two below the centre and one above.
            var startingSlice = slicePosZ - (numSlicesToAverage / 2);
            Log.Info($"slicePosZ: {slicePosition}  originZ: {volume.VolParameter.Origin[2]}  -> slicePosZ: {slicePosZ}");
            Log.Info($"averaging over {numSlicesToAverage} slices -> thickness: {numSlicesToAverage * volume.VolParameter.VoxelSizeZ}");

            var sliceData = axialSlice.Data;
            // The buffer is cleared explicitly because the loop below adds with +=, so the sum
            // does not depend on what the buffer held before.
            for (int i = 0; i < axialSlice.Width * axialSlice.Height; i++)
            {
                sliceData[i] = 0;
            }
            // The whole slab must lie inside the volume. The first out-of-range layer throws, and
            // the partly summed slice is discarded rather than averaged over fewer layers.
            for (int z = startingSlice; z < (startingSlice + numSlicesToAverage); z++)
            {
                if (z >= 0 && z < volume.VolSizeZ)
                {
                    for (int j = 0; j < axialSlice.Height; j++)
                    {
                        var yOffset = j * axialSlice.Width;
                        for (int i = 0; i < axialSlice.Width; i++)
                        {
                            // The index is row-major (row j, column i) and matches the X/Y order
                            // of volume.At.
                            sliceData[yOffset + i] += Convert.ToSingle(volume.At(i, j, z));
                        }
                    }
                }
                else
                {
                    var message = $"Could not generate averaged axial slice from volume (slicePosZ = {z})";
                    Log.Error(message);
                    throw new VolumeSlicingException(message);
                }
            }

            // Normalize the summation
            for (long i = 0; i < sliceData.Length; i++)
            {
                // Divides by the layer count to turn the sum into a mean. Example: voxel values
                // 100, 110 and 120 over 3 layers give 330/3 = 110.
                sliceData[i] /= numSlicesToAverage;
            }

            return axialSlice;
        }
    }
}
