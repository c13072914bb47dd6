/*
 * Severity levels ordered DEBUG 0 through FATAL 4, so numeric comparisons follow severity.
 */
namespace Evvovik.DataProcessing.Base.Definitions
{
    public enum LogLevel
    {
        DEBUG,
        INFO,
        WARN,
        ERROR,
        FATAL
    }
}
