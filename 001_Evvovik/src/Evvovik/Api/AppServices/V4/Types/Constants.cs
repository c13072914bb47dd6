/*
 * Declares an empty class with only a public parameterless constructor.
 */
namespace Evvovik.Api.AppServices.V4.Types
{
    public class Constants
    {
        public Constants()
        {
        }
    }
}
