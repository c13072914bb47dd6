using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <inheritdoc />
    /// <summary>
    /// Simple width/height pair.
    /// </summary>
    /// <inheritdoc cref="IImageSize" />
    public class ImageSize : IImageSize
    {
        /// <inheritdoc />
        /// <summary>
        /// Image width.
        /// </summary>
        public int Width { get; }

        /// <inheritdoc />
        /// <summary>
        /// Image height.
        /// </summary>
        public int Height { get; }

        /// <inheritdoc />
        /// <summary>
        /// Image area (pixel count).
        /// </summary>
        public int Area => Width * Height;

        /// <inheritdoc />
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="width">Image width.</param>
        /// <param name="height">Image height.</param>
        public ImageSize(int width, int height)
        {
            // Neither value is checked. Area multiplies them as ints, so a very large width or
            // height can overflow.
            Width = width;
            Height = height;
        }
    }
}
