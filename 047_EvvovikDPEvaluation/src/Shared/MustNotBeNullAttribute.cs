using System;

namespace Evvovik.Acquisition.Common.Utils
{
    /// <summary>
    /// Marks a parameter that callers must not pass as null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class MustNotBeNullAttribute : Attribute
    {
    }
}
