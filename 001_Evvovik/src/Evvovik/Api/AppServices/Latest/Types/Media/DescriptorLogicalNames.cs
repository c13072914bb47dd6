/*
 * Declares a static class with no members, so it cannot be instantiated and offers nothing to
 * reference.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public static class DescriptorLogicalNames
    {

    }
}
