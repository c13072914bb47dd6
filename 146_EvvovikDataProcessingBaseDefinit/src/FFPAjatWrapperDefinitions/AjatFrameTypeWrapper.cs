/*
 * Frame kinds for the Ajat wrapper; UNKNOWN is 0, the default, DUMMY uint.MaxValue.
 */
namespace Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions
{
    public enum AjatFrameTypeWrapper : uint
    {
        AJAT_FT_UNKNOWN = 0u,
        AJAT_FT_EMPTY = 1u,
        AJAT_FT_DARK = 2u,
        AJAT_FT_XRAY = 3u,
        AJAT_FT_DUMMY = 4294967295u,
    }
}
