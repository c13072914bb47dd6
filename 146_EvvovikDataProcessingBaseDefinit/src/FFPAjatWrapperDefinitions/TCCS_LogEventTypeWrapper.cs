/*
 * Int-based log event severities rising from TRACK 0 to FATAL 5; NSINFO is 6, DISABLED 65535.
 */
namespace Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions
{
    public enum TCCS_LogEventTypeWrapper
    {
        CCS_LET_TRACK = 0,
        CCS_LET_DEBUG = 1,
        CCS_LET_INFO = 2,
        CCS_LET_WARNING = 3,
        CCS_LET_ERROR = 4,
        CCS_LET_FATAL = 5,
        CCS_LET_NSINFO = 6,
        CCS_LET_DISABLED = 65535,
    }
}
