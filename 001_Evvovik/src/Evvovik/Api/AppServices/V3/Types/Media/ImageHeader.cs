namespace Evvovik.Api.AppServices.V3.Types.Media
{
    /// <summary>
    /// Pixel dimensions have no checks, so zero or negative values are stored unchanged.
    /// </summary>
    public class ImageHeader
    {
        #region Fields

        private int _pixelWidth;
        private int _pixelHeight;
        private PixelFormat _pixelFormat;
        /// <summary>
        /// Null when the device reports no size; the unit is not fixed here. X and Y are kept apart
        /// so that pixels need not be square.
        /// </summary>
        private double? _physicalPixelSizeX;
        private double? _physicalPixelSizeY;

        #endregion

        #region Properties
        /// <summary>
        /// Number of pixels of the image in X direction
        /// </summary>
        public int PixelWidth
        {
            get => _pixelWidth;
            set => _pixelWidth = value;
        }

        /// <summary>
        /// Number of pixels of the image in Y direction
        /// </summary>
        public int PixelHeight
        {
            get => _pixelHeight;
            set => _pixelHeight = value;
        }

        /// <summary>
        /// Pixel format of pixel data (2D data array)
        /// </summary>
        public PixelFormat PixelFormat
        {
            get => _pixelFormat;
            set => _pixelFormat = value;
        }

        /// <summary>
        /// Actual physical size of a pixel in X direction on sensor surface
        /// </summary>
        public double? PhysicalPixelSizeX
        {
            get => _physicalPixelSizeX;
            set => _physicalPixelSizeX = value;
        }

        /// <summary>
        /// Actual physical size of a pixel in Y direction on sensor surface
        /// </summary>
        public double? PhysicalPixelSizeY
        {
            get => _physicalPixelSizeY;
            set => _physicalPixelSizeY = value;
        }

        #endregion
    }
}
