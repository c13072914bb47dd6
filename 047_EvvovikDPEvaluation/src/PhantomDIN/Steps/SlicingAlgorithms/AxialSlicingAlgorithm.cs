/*
 * Copies one Z layer of a volume into a float axial slice with the volume's X/Y size and pixel
 * spacing. The layer is chosen from a millimetre position plus a structure offset, measured from
 * the Z origin and truncated to an index. There is no averaging and no rounding. An index outside
 * the volume is logged and raised as VolumeSlicingException.
 */
using System;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.Phobos.Common.ExceptionHandling;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.SlicingAlgorithms
{
    public sealed class AxialSlicingAlgorithm : IAxialSlicingAlgorithm
    {
        public AxialSlicingAlgorithm(ILoggingService<AxialSlicingAlgorithm> log = null)
        {
            Log = log ?? new LoggingService<AxialSlicingAlgorithm>();
        }

        private ILoggingService<AxialSlicingAlgorithm> Log { get; }

        /// <inheritdoc />
        public IVolumeSlice<float> CreateSlice<T>(IVolume<T> volume, double slicePosition,
            double structureOffset)
            where T : IComparable, IComparable<T>, IConvertible, IEquatable<T>, IFormattable
        {
            var axialSlice = new VolumeSlice<float>(volume.VolSizeX, volume.VolSizeY, 0, VolumeSliceOrientation.Axial)
            {
                PixelSize = new PixelSize(volume.VolParameter.VoxelSizeX, volume.VolParameter.VoxelSizeY),
                VolumeParameter = volume.VolParameter
            };

            // The cast truncates toward zero. Example: position 12.4, offset 0, origin 0 and voxel
            // 0.5 give 24.8, so layer 24. A quotient between -1 and 0 also becomes 0 and passes
            // the range check.
            var slicePosZ = (int)((slicePosition + structureOffset - volume.VolParameter.Origin[2]) / volume.VoxelSizeZ);
            Log.Info($"slicePosZ: {slicePosition}  originZ: {volume.VolParameter.Origin[2]}  -> slicePosZ: {slicePosZ}");
            // Only indices from 0 to VolSizeZ-1 are read; anything else throws, so the caller
            // never receives an unfilled slice.
            if (slicePosZ >= 0 && slicePosZ < volume.VolSizeZ)
            {
                var sliceData = axialSlice.Data;
                for (int j = 0; j < axialSlice.Height; j++)
                {
                    var yOffset = j * axialSlice.Width;
                    for (int i = 0; i < axialSlice.Width; i++)
                    {
                        // Each voxel is converted to float in row-major order, with no vertical
                        // flip, unlike the coronal and sagittal slices.
                        sliceData[yOffset + i] = Convert.ToSingle(volume.At(i, j, slicePosZ));
                    }
                }
            }
            else
            {
                var message = $"Could not copy axial slice from volume (slicePosZ = {slicePosZ})";
                Log.Error(message);
                throw new VolumeSlicingException(message);
            }

            return axialSlice;
        }
    }
}
