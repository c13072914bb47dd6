using System.Diagnostics.CodeAnalysis;

namespace Evvovik.Api.AppServices.V4.Types.Media
{
    /// <summary>
    /// Logical and user unspecific Names for descriptors
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public static class DescriptorLogicalNames
    {
    }
}
