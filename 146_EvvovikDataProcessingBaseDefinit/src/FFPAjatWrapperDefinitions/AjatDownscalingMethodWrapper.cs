/*
 * NONE is 0, so a default value means no downscaling; DUMMY is uint.MaxValue.
 */
namespace Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions
{
    public enum AjatDownscalingMethodWrapper : uint
    {
        AJAT_DOWNSCALING_NONE = 0u,
        AJAT_DOWNSCALING_NORMAL = 1u,
        AJAT_DOWNSCALING_DUMMY = 4294967295u,
    }
}
