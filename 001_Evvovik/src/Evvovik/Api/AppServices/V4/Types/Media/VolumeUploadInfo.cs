namespace Evvovik.Api.AppServices.V4.Types.Media
{
    /// <summary>
    /// Information about the volume to be uploaded
    /// </summary>
    public class VolumeUploadInfo
    {
        /// <summary>
        /// Gets or sets the URL where the volume file should be uploaded to using HTTP POST
        /// </summary>
        public string UploadUrl { get; set; }
    }
}
