/*
 * Jaw regions; UNSPECIFIED is zero, so unset fields read as it.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public enum JawRegion
    {
        UNSPECIFIED,
        UPPER_JAW,
        LOWER_JAW,
        BUCCAL,
        OTHER
    }
}
