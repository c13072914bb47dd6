namespace Evvovik.DeviceManager.API.V1.Xray.Types.Patient
{
    /// <summary>
    /// Enumeration of search orders.
    /// </summary>
    public enum SearchOrder
    {
        /// <summary>
        /// Search order with ascending sorting (starting with 'A' sorted downwards to 'Z', or
        /// starting with '0' sorted upwards to '9').
        /// </summary>
        asc,

        /// <summary>
        /// The opposite of 'Asc', meaning descending order (starting with 'Z' sorted downwards to 'A', or
        /// starting with '9' sorted upwards to '0').
        /// </summary>
        desc
    }
}
