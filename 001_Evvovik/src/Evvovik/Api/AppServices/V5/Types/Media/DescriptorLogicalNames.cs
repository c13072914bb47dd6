/*
 * Declares a static class with no members, which cannot be instantiated.
 */
namespace Evvovik.Api.AppServices.V5.Types.Media
    {
    public static class DescriptorLogicalNames
        {
        }
    }
