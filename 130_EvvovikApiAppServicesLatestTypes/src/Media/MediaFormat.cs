/*
 * Media format names; with no explicit values, preview is zero.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public enum MediaFormat
    {
        preview,
        png,
        filteredpng,
        jpg,
        tiff,
        genericvolume,
        stl
    }
}
