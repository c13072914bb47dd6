namespace Evvovik.DataProcessing.Base.Interfaces
{
    /// <summary>
    /// Interface should be implemented for a data object resulting in byte data.
    /// Intended to be used as return value of ISaveableAsByteArray.
    /// </summary>
    public interface IDPResult
    {
        /// <summary>
        /// Provides byte data, which can be accessed by type.
        /// </summary>
        byte[] Data { get; set; }

        /// <summary>
        /// Tags a certain <see cref="DataObjectResultType"/>.
        /// Can be used to process data by type.
        /// </summary>
        DataObjectResultType Type { get; set; }

        /// <summary>
        /// A prefix to determine type (more detailed because of 
        /// VOLUME_META_DATA and VOLUME_SLICE for VolumeBaseParameter data).
        /// </summary>
        string Prefix { get; set; }
    }
}
