namespace Evvovik.DeviceManager.API.V1.Xray.Types.Media
{
    /// <summary>
    /// Well-known media content encodings.
    /// </summary>
    public enum MediaFormat
    {
        /// <summary>
        /// A preview image of an image in the Evvovik proprietary format.
        /// </summary>
        preview,

        /// <summary>
        /// An image in the PNG format.
        /// </summary>
        png,

        /// <summary>
        /// An filtered image in the PNG format.
        /// Only a 2D scan has a filtered version!
        /// </summary>
        filteredpng,

        /// <summary>
        /// An image in the JPEG format.
        /// </summary>
        jpg,

        /// <summary>
        /// An image in the TIFF format.
        /// </summary>
        tiff,

        /// <summary>
        /// A 3D Scan or 3D Volume
        /// </summary>
        genericvolume,
    }
}
