/*
 * Reorder frame states run from EMPTY, 0 and the default, to PARTIAL, 3; DUMMY is uint.MaxValue.
 */
namespace Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions
{
    public enum AjatReorderFrameStateWrapper : uint
    {
        AJAT_RFS_EMPTY = 0u,
        AJAT_RFS_INCOMPLETE = 1u,
        AJAT_RFS_FULL = 2u,
        AJAT_RFS_PARTIAL = 3u,
        AJAT_RFS_DUMMY = 4294967295u,
    }
}
