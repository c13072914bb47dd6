namespace Evvovik.DeviceManager.API.V1.Xray.Types.Metadata
{
    /// <summary>
    /// The Metadata Entity Type enum.
    /// </summary>
    public enum MetadataEntityType
    {
        /// <summary>
        /// The media.
        /// </summary>
        media,

        /// <summary>
        /// The order.
        /// </summary>
        order,

        /// <summary>
        /// The patient.
        /// </summary>
        patient,

        /// <summary>
        /// The device.
        /// </summary>
        device,

        /// <summary>
        /// The quality check.
        /// </summary>
        qualitycheck
    }
}
