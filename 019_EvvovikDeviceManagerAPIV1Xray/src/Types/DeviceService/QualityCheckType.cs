namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    /// <summary>
    /// Type of quality check.
    /// </summary>
    public enum QualityCheckType
    {
        /// <summary>
        /// Acceptance.
        /// </summary>
        Acceptance = 0,

        /// <summary>
        /// Constancy.
        /// </summary>
        Constancy = 1,
    }
}
