using System.Collections.Generic;

using Evvovik.Acquisition.Common.Defines.Media;

namespace Evvovik.DataProcessing.Base.Interfaces
{
    /// <summary>
    /// Volume interface
    /// </summary>
    /// <typeparam name="T">The pixel data type</typeparam>
    public interface IVolume<T> : IImageStack<T, IVolumeSlice<T>>
    {
        /// <summary>
        /// Get the current reference point of the volume.
        /// </summary>
        double[] Origin { get; set; }

        /// <summary>
        /// Gets the number of slices.
        /// </summary>
        int SliceCount { get; }

        /// <summary>
        /// Get parameters associated with the volume.
        /// </summary>
        VolumeParameter VolParameter { get; }

        /// <summary>
        /// Voxel count in x direction.
        /// </summary>
        int VolSizeX { get; }

        /// <summary>
        /// Voxel count in y direction.
        /// </summary>
        int VolSizeY { get; }

        /// <summary>
        /// Voxel count in z direction
        /// </summary>
        int VolSizeZ { get; }

        /// <summary>
        /// Voxel size in x for a volume.
        /// </summary>
        float VoxelSizeX { get; set; }

        /// <summary>
        /// Voxel size in y for a volume.
        /// </summary>
        float VoxelSizeY { get; set; }

        /// <summary>
        /// Voxel size in z for a volume.
        /// </summary>
        float VoxelSizeZ { get; set; }

        /// <summary>
        /// Access operator to get a voxel.
        /// </summary>
        /// <param name="x">x voxel coordinate</param>
        /// <param name="y">y voxel coordinate</param>
        /// <param name="z">z voxel coordinate</param>
        /// <returns>voxel value of the specified voxel</returns>
        T At(int x, int y, int z);

        /// <summary>
        /// Gets a slice of the volume.
        /// </summary>
        /// <param name="sliceNo">the slice number to return</param>
        /// <returns>the slice</returns>
        IVolumeSlice<T> GetSlice(int sliceNo);

        /// <summary>
        /// Gets a slice with the specified orientation of the volume. Orientation is defined by
        /// <code>VolumeSliceOrientation</code>.
        /// </summary>
        /// <param name="sliceNo">the slice number</param>
        /// <param name="orientation">the orientation of the slice to create (XY is axial, XZ is coronal, YZ is sagital)</param>
        /// <returns>the slice</returns>
        IVolumeSlice<T> GetSlice(int sliceNo, VolumeSliceOrientation orientation);

        /// <summary>
        /// Gets an enumerable of volume slices.
        /// </summary>
        IEnumerable<IVolumeSlice<T>> GetSlices();

        /// <summary>
        /// Sets the number of completely filled slices. Mostly used for pipeline operation to define
        /// how much slice have already been processed.
        /// </summary>
        /// <param name="value">the number of the completely processed slices</param>
        void SetComplete(int value);

        /// <summary>
        /// Sets data for the slice within the volume
        /// </summary>
        /// <param name="sliceNo">the slice number</param>
        /// <param name="slice">the slice</param>
        void SetSlice(int sliceNo, IVolumeSlice<T> slice);
    }
}
