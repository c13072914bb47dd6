/*
 * No member is 0, so a default value matches no named member.
 */
namespace Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions
{
    public enum AjatFramePositionTypeWrapper : uint
    {
        ADPT_GLOBAL_OFFSET = 1u,
        ADPT_GLOBAL_AND_ROW_OFFSETS = 2u,
        ADPT_DUMMY = 4294967295u,
    }
}
