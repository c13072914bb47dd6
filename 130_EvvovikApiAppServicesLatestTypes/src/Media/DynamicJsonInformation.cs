/*
 * Carries one raw JSON string; nothing here parses or checks it.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class DynamicJsonInformation
    {
        public string Json { get; set; }
    }
}
