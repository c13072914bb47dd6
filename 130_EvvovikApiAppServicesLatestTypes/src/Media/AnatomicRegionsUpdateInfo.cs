/*
 * Wraps a list of anatomic region names; RasterImageUpdateInfo carries it as its AnatomicRegions
 * member.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class AnatomicRegionsUpdateInfo
    {
        public string[] AnatomicRegions { get; set; }
    }
}
