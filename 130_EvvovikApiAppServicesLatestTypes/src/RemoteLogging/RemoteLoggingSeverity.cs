namespace Evvovik.Api.AppServices.Latest.Types.RemoteLogging
{
    /// <summary>
    /// The severity of the remote log message
    /// </summary>
    public enum RemoteLoggingSeverity
    {
        /// <summary>
        /// The severity of the remote log message is not defined (default).
        /// </summary>
        Undefined,

        /// <summary>
        /// The severity of the remote log message is debug.
        /// </summary>
        Debug,

        /// <summary>
        /// The severity of the remote log message is information.
        /// </summary>
        Info,

        /// <summary>
        /// The severity of the remote log message is warning.
        /// </summary>
        Warn,

        /// <summary>
        /// The severity of the remote log message is error.
        /// </summary>
        Error,
    }
}
