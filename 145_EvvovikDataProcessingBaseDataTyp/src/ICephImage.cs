using Evvovik.DataProcessing.Base.Definitions;

namespace Evvovik.DataProcessing.Base.Interfaces
{
    /// <summary>
    ///     General interface for a Ceph image data.
    /// </summary>
    /// <typeparam name="T">determine the pixel data type</typeparam>
    public interface ICephImage<T> : IReconstructedImage<T>
    {
        /// <summary>
        /// Stored as an int, with no unit shown here.
        /// </summary>
        int DoseAreaProduct { get; set; }

        /// <summary>
        /// Left/right marker for the image.
        /// </summary>
        LRDescriptionType LRDescription { get; set; }
    }
}
