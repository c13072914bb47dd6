namespace Evvovik.Api.AppServices.V3.Types.Media
{
    /// <summary>
    /// Container for a preview image that is update in the intraoral camera while acqisiting a new image.
    /// </summary>
    public class PreviewImageUpdateInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PreviewImageUpdateInfo() { }
        
        /// <summary>
        /// The actual raw image pixel data. The size of the array is Width x Stride x PixelFormat.
        /// </summary>
        public byte[] PreviewImage { get; set; }
        /// <summary>
        /// Number of bytes of a scaline of image data.
        /// </summary>
        public int Stride { get; set; }
        /// <summary>
        /// Number of horicontal pixels of this image.
        /// </summary>
        public int Width { get; set; }
        /// <summary>
        /// Number of vertical pixels of this image.
        /// </summary>
        public int Height { get; set; }
        /// <summary>
        /// Number of dots per inch in horicontal direction (usually 300)
        /// </summary>
        public double DpiX { get; set; }
        /// <summary>
        /// Number of dots per inch in vertical direction (usually 300)
        /// </summary>
        public double DpiY { get; set; }
        /// <summary>
        /// The format of the data pixels, e.g. "Gray16"
        /// </summary>
        public PixelFormat PixelFormat { get; set; }
    }
}
