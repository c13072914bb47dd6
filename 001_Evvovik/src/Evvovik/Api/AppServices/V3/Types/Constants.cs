/*
 * An empty class with only a parameterless constructor and no members.
 */
#nullable enable

namespace Evvovik.Api.AppServices.V3.Types
{
    public class Constants
    {
        public Constants()
        {
        }
    }
}
