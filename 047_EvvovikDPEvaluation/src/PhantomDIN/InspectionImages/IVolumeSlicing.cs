using System;
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DPEvaluation.PhantomDIN.InspectionImages
{
    /// <summary>
    /// Helper functionality to slice a volume into coronal/sagittal and inspection slices.
    /// </summary>
    public interface IVolumeSlicing
    {
        /// <summary>
        /// Creates a coronal slice (ZX image) from a given volume at given slice position.
        /// </summary>
        /// <typeparam name="T">Precision type of the volume</typeparam>
        /// <param name="volume">Input volume.</param>
        /// <param name="slicePosition">Slice position</param>
        IVolumeSlice<float> CreateCoronalSlice<T>(IVolume<T> volume, double slicePosition)
            where T : IComparable, IConvertible, IComparable<T>, IEquatable<T>, IFormattable;

        /// <summary>
        /// Creates a sagittal slice (YZ image) from a given volume at given slice position.
        /// </summary>
        /// <typeparam name="T">Precision type of the volume</typeparam>
        /// <param name="volume">Input volume.</param>
        /// <param name="slicePosition">Slice position</param>
        IVolumeSlice<float> CreateSagittalSlice<T>(IVolume<T> volume, double slicePosition)
            where T : IComparable, IConvertible, IComparable<T>, IEquatable<T>, IFormattable;

        /// <summary>
        /// Slices a given volume into multiple slices at given inspection positions.
        /// </summary>
        /// <typeparam name="T">Precision type of the volume</typeparam>
        /// <param name="volume">Input volume.</param>
        /// <param name="axialInspectionSlicePositionsZ">Positions where to slice the input volume.</param>
        /// <param name="structureElementOffsetZ">The structure element (bead) offset for the given <see cref="IVolume{T}"/> from world-coordinates center (in Z).</param>
        IEnumerable<IImage<T>> CreateInspectionSlices<T>(IVolume<T> volume, IEnumerable<double> axialInspectionSlicePositionsZ, double structureElementOffsetZ)
            where T : IComparable, IConvertible, IComparable<T>, IEquatable<T>, IFormattable;
    }
}
