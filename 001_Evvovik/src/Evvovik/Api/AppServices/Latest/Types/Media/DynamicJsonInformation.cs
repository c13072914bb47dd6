/*
 * Wraps one string property named Json; nothing here parses or validates its content.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class DynamicJsonInformation
    {
        public string Json
        {
            get;
            set;
        }
    }
}
