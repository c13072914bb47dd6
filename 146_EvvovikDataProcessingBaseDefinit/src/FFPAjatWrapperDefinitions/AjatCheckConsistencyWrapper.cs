/*
 * NONE is 0, so an unset value means no check; DUMMY is uint.MaxValue.
 */
namespace Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions
{
    public enum AjatCheckConsistencyWrapper : uint
    {
        AJAT_COC_NONE = 0u,
        AJAT_COC_CHECK = 1u,
        AJAT_COC_DUMMY = 4294967295u,
    }
}
