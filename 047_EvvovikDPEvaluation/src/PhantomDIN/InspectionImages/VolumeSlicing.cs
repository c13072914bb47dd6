/*
 * Turns a volume into 2-D views. Coronal and sagittal slices are handed to the injected slicing
 * algorithms. Axial inspection images are read straight from the volume. CreateInspectionSlices
 * shifts each millimetre position by a structure-element offset and the volume's Z origin,
 * converts it to a Z voxel index, and keeps only indices inside the volume. Each kept layer is
 * wrapped in an image that carries the X/Y voxel size. A position that falls outside the volume is
 * dropped with only a debug log, so the result can be shorter than the input or empty.
 */
using System;
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.PhantomDIN.Steps.SlicingAlgorithms;

namespace Evvovik.DPEvaluation.PhantomDIN.InspectionImages
{
    public sealed class VolumeSlicing : IVolumeSlicing
    {
        /// <summary>
        /// Each dependency is optional; a null argument is replaced by a default instance, so the
        /// class also works when constructed with no arguments.
        /// </summary>
        public VolumeSlicing(ICoronalSlicingAlgorithm coronalSlicingAlgorithm = null,
            ISagittalSlicingAlgorithm sagittalSlicingAlgorithm = null,
            ILoggingService<VolumeSlicing> log = null)
        {
            CoronalSlicingAlgorithm = coronalSlicingAlgorithm ?? new CoronalSlicingAlgorithm();
            SagittalSlicingAlgorithm = sagittalSlicingAlgorithm ?? new SagittalSlicingAlgorithm();
            Log = log ?? new LoggingService<VolumeSlicing>();
        }

        private ILoggingService<VolumeSlicing> Log { get; }
        private ICoronalSlicingAlgorithm CoronalSlicingAlgorithm { get; }
        private ISagittalSlicingAlgorithm SagittalSlicingAlgorithm { get; }

        /// <inheritdoc />
        public IVolumeSlice<float> CreateCoronalSlice<T>(IVolume<T> volume, double slicePosition)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            return CoronalSlicingAlgorithm.CreateSlice(volume, slicePosition);
        }

        /// <inheritdoc />
        public IVolumeSlice<float> CreateSagittalSlice<T>(IVolume<T> volume, double slicePosition)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            return SagittalSlicingAlgorithm.CreateSlice(volume, slicePosition);
        }

        /// <inheritdoc />
        public IEnumerable<IImage<T>> CreateInspectionSlices<T>(IVolume<T> volume,
            IEnumerable<double> axialInspectionSlicePositionsZ,
            double structureElementOffsetZ)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            var inspectionSlices = new List<IImage<T>>();
            foreach (var offset in axialInspectionSlicePositionsZ)
            {
                // Rounds to the nearest layer, unlike the slicing algorithms, which truncate.
                // Example: offset 10, element 2.5, origin -5, voxel 0.5 gives (10+2.5+5)/0.5 = 35;
                // a quotient of 24.5 becomes 25, and -0.5 becomes -1, which the range check then
                // rejects.
                var slicePosZ = (int)Math.Round((offset + structureElementOffsetZ - volume.VolParameter.Origin[2]) / volume.VoxelSizeZ, 0,
                     MidpointRounding.AwayFromZero);
                Log.Debug($"Slice: {slicePosZ} as candidate for inspection. " +
                          $"Offset [mm]: {offset}. Element [mm] found at {structureElementOffsetZ}, Origin [mm]: {volume.VolParameter.Origin[2]}, Voxel [mm]: {volume.VoxelSizeZ}");
                // An out-of-range index is skipped without an exception, so one bad position does
                // not stop the remaining ones.
                if (slicePosZ >= 0 && slicePosZ < volume.VolSizeZ)
                {
                    // The image takes its pixel size from the volume's X/Y voxel size, so
                    // measurements on it stay in millimetres.
                    var image = new BasicImage<T>(volume.GetSlice(slicePosZ))
                    {
                        PixelSize = new PixelSize(volume.VoxelSizeX, volume.VoxelSizeY)
                    };
                    inspectionSlices.Add(image);
                    Log.Debug($"Slice: {slicePosZ} used for inspection");
                }
            }

            // The list is filled eagerly, so every slice is already read from the volume when the
            // method returns.
            return inspectionSlices;
        }
    }
}
