/*
 * Reorder buffer states; NORMAL is 0, the default, and FINAL is 1.
 */
namespace Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions
{
    public enum AjatReorderBufferStateWrapper : uint
    {
        AJAT_RBS_NORMAL = 0u,
        AJAT_RBS_FINAL = 1u,
        AJAT_RBS_DUMMY = 4294967295u,
    }
}
