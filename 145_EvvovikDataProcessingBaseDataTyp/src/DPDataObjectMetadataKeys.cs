namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// Defines metadata keys the dataprocessing algorithms produce and which may also be used by
    /// future programs running on the device.
    /// </summary>
    public static class DPDataObjectMetadataKeys
    {
        /// <summary>
        /// Metadata key under which the RCU version string is stored.
        /// </summary>
        public const string RCU_VERSION = "RCUVersion";
    }
}
