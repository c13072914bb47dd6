/*
 * ON is 0 and OFF is 1, so gap filling defaults to on.
 */
namespace Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions
{
    public enum AjatGapFillingOption : uint
    {
        AJAT_GAPFILL_ON = 0u,
        AJAT_GAPFILL_OFF = 1u,
        AJAT_GAPFILL_DUMMY = 4294967295u,
    }
}
