using System;

namespace Evvovik.DataProcessing.Base.Interfaces
{
    /// <summary>
    /// Typed pixel array; Offset uses the same type as the pixels.
    /// </summary>
    public interface IImage<T> : IImageInfo
    {
        /// <summary>
        ///     Defines the array the pixel data is stored in.
        /// </summary>
        T[] Data { get; set; }

        /// <summary>
        ///     Defines the offset (black level) existing within the dataset.
        /// </summary>
        T Offset { get; set; }

        /// <summary>
        ///     Start of this image's pixels within Data (non-zero when the image is a view into a
        ///     larger array, e.g. a slice of a contiguous stack).
        /// </summary>
        int DataOffset { get; }

        /// <summary>
        ///     The pixels of this image: Width * Height values of Data starting at DataOffset.
        /// </summary>
        ArraySegment<T> DataView { get; set; }

        T At(int x, int y);

        void Set(int x, int y, T value);

        /// <summary>
        ///     Pins the pixels; null when the image has no data.
        /// </summary>
        IPixelAccessor<T> Lock();
    }
}
