/*
 * Masked line kinds numbered 0 to 3, NONE being the default; DUMMY is uint.MaxValue.
 */
namespace Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions
{
    public enum AjatMaskedLineTypeWrapper : uint
    {
        AJAT_MLT_NONE = 0u,
        AJAT_MLT_PHYSICAL_GAP = 1u,
        AJAT_MLT_DEFECT_LINE = 2u,
        AJAT_MLT_NONLINEAR_GAP = 3u,
        AJAT_MLT_DUMMY = 4294967295u,
    }
}
