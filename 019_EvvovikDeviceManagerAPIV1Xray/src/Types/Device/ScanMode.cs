namespace Evvovik.DeviceManager.API.V1.Xray.Types.Device
{
    /// <summary>
    /// Standard is 0, so default(ScanMode) is Standard, not Oem.
    /// </summary>
    public enum ScanMode
    {
        /// <summary>
        /// An Omnicam OEM device
        /// </summary>
        Oem = 1,

        /// <summary>
        /// An Omnicam acquisition device
        /// </summary>
        Standard = 0
    }
}
