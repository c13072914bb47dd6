using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// Size (in mm) of pixels of an image. :-)
    /// </summary>
    /// <inheritdoc cref="IPixelSize"/>
    public struct PixelSize : IPixelSize
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="width">Pixel width.</param>
        /// <param name="height">Pixel height.</param>
        public PixelSize(float width, float height)
        {
            // Sizes are in millimetres per pixel and are not checked for zero or negative values.
            Width = width;
            Height = height;
        }

        /// <inheritdoc />
        /// <summary>
        /// Width of a pixel in mm.
        /// </summary>
        public float Width { get; }

        /// <inheritdoc />
        /// <summary>
        /// Height of a pixel in mm.
        /// </summary>
        public float Height { get; }
    }
}
