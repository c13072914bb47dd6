/*
 * Declares four uint-backed enums of named numeric choices, each closing with a dummy member set
 * to 0xFFFFFFFF, the largest uint value.
 */
namespace Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions
{
    public enum AjatGapCorrectionMethodWrapper : uint
    {
        AJAT_GCM_METHOD1 = 1,
        AJAT_GCM_DUMMY = 0xFFFFFFFF
    }

    public enum AjatGapPreProcessingMethodWrapper : uint
    {
        AJAT_PPM_NONE = 0,
        AJAT_PPM_GLOBAL = 1,
        /// <summary>
        /// No member has value 2, so casting 2 to this enum gives an unnamed value.
        /// </summary>
        AJAT_PPM_GLOBAL_WITH_FLAT_AREA_DETECTION = 3,
        AJAT_PPM_DUMMY = 0xFFFFFFFF
    }

    public enum AjatImageTypeWrapper : uint
    {
        AJAT_IT_LINEAR = 0,
        AJAT_IT_NONLINEAR = 1,
        AJAT_IT_DUMMY = 0xFFFFFFFF
    }

    public enum AjatGapLinearizationMethodWrapper : uint
    {
        AJAT_GLM_SHIFT = 0,
        AJAT_GLM_INTERPOLATE = 1,
        AJAT_GLM_DUMMY = 0xFFFFFFFF
    }
}
