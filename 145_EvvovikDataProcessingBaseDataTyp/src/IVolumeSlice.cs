using Evvovik.Acquisition.Common.Defines.Media;

namespace Evvovik.DataProcessing.Base.Interfaces
{
    public interface IVolumeSlice<T> : IImage<T>
    {
        /// <summary>
        /// Direction vectors for the slice plane, along its width and its height.
        /// </summary>
        double[] HeightVector { get; set; }

        /// <summary>
        /// Gets the orientation of the slice (axial - XY, coronal - XZ, sagital - YZ); as of this version only XY is
        /// fully supported
        /// </summary>
        VolumeSliceOrientation Orientation { get; set; }

        /// <summary>
        /// gets the Slice Number within the volume
        /// </summary>
        int SliceNr { get; }

        /// <summary>
        /// gets the total slices of the volume this slice belongs to (if set appropriatley)
        /// </summary>
        int TotalSlices { get; }

        /// <summary>
        /// Volume parameters passed on to the slice.
        /// </summary>
        VolumeParameter VolumeParameter { get; set; }
        double[] WidthVector { get; set; }
    }
}
