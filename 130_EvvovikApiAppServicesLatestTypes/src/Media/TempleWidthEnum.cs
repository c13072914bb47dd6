/*
 * Three temple widths; Small is zero and so the default.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public enum TempleWidthEnum
    {
        Small,
        Medium,
        Large
    }
}
