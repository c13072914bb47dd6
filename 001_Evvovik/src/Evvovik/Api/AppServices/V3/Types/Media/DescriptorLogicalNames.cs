/*
 * Declares an empty static class that holds no members.
 */
namespace Evvovik.Api.AppServices.V3.Types.Media
{
    public static class DescriptorLogicalNames
    {
    }
}
