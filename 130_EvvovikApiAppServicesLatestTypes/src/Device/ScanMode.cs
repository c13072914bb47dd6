namespace Evvovik.Api.AppServices.Latest.Types.Device
{
    /// <summary>
    /// ScanMode enumeration
    /// </summary>
    public enum ScanMode
    {
        /// <summary>
        /// Standard scan
        /// </summary>
        Standard = 0,

        /// <summary>
        /// OEM mode
        /// </summary>
        Oem = 1
    }
}
