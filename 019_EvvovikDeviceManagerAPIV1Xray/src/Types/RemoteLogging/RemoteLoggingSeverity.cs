namespace Evvovik.DeviceManager.API.V1.Xray.Types.RemoteLogging
{
    /// <summary>
    /// Log severity level.
    /// </summary>
    public enum RemoteLoggingSeverity
    {
        /// <summary>
        /// Unspecified level.
        /// </summary>
        Undefined,

        /// <summary>
        /// Debug level.
        /// </summary>
        Debug,

        /// <summary>
        /// Information level.
        /// </summary>
        Info,

        /// <summary>
        /// Warning level.
        /// </summary>
        Warn,

        /// <summary>
        /// Error level.
        /// </summary>
        Error
    }
}
