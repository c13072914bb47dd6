namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Zero means no type chosen.
    /// </summary>
    public enum DiagnosticDataType
    {
        /// <summary>
        /// Diagnostic data type not defined
        /// </summary>
        DDT_NONE = 0,
        /// <summary>
        /// Diagnostic data are the generate logfiles
        /// </summary>
        DDT_LOGS = 1,
        /// <summary>
        /// Diagnostic data are defined by the configuration files
        /// </summary>
        DDT_CONFIGS = 2
    }
}
