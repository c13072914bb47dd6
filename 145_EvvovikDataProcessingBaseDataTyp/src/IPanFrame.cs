using Evvovik.DataProcessing.Base.Definitions;

using Evvovik.DataProcessing.Base.Interfaces;
namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// General interface for a Panorama frame data.
    /// </summary>
    /// <typeparam name="T">determine the pixel data type</typeparam>
    public interface IPanFrame<T> : IImage<T>, IProjection
    {
        /// <summary>
        /// The position of this frame to the other projections (used for alignment)
        /// </summary>
        float FramePosition { get; set; }

        /// <summary>
        /// Ray direction (vector)
        /// </summary>
        Point3D RayDirection { get; set; }
    }
}
