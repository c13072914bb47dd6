/*
 * Signal limiter modes numbered 0 to 4, NONE being the default; DUMMY takes uint.MaxValue.
 */
namespace Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions
{
    public enum AjatSignalLimiterWrapper : uint
    {
        AJAT_SL_NONE = 0u,
        AJAT_SL_FROM_CALIB = 1u,
        AJAT_SL_SPECIFIED = 2u,
        ASLW_MainEnergy = 3u,
        AJAT_SLFCM_LIMITER_ABS = 4u,
        AJAT_SL_DUMMY = 4294967295u,
    }
}
