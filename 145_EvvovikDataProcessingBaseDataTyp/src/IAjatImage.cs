using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// Image with a byte layout; the pitch may be larger than width times depth.
    /// </summary>
    public interface IAjatImage<T> : IImage<T>
    {
        int DepthInBytes { get; set; }

        int ImagePitchInBytes { get; set; }

        int[] PixelCoordinateOrigin { get; set; }

        /// <summary>
        ///     Region of Interest : [Top, Left, Bottom, Right]
        /// </summary>
        int[] RegionOfInterest { get; set; }
    }
}
