namespace Evvovik.DeviceManager.API.V1.Xray.Types.Media
{
    /// <summary>
    /// Enumeration of known pixel formats.
    /// </summary>
    public enum PixelFormat
    {
        /// <summary>
        /// The format is grayscale, 8 bit per pixel.
        /// </summary>
        Gray8,

        /// <summary>
        /// The format is grayscale, 16 bit per pixel.
        /// </summary>
        Gray16,

        /// <summary>
        /// The format is RGB, 24 bit per pixel.
        /// </summary>
        Bgr24,

        /// <summary>
        /// The format is RGB with alpha channel, 32 bit per pixel.
        /// </summary>
        Bgra32,

        /// <summary>
        /// RGBA but without A.
        /// </summary>
        Bgr32
    }
}
