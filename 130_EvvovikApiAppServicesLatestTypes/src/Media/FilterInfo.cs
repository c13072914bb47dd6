/*
 * Pairs a filter key with one parameter, both kept as plain strings.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class FilterInfo
    {
        public string FilterKey { get; set; }
        public string FilterParameter { get; set; }
    }
}
