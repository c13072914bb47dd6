using System;

namespace Evvovik.DeviceManager.Common.Tools.Annotations
{
    /// <summary>
    /// Marks a member used only through reflection or binding, so code analysis does not report it
    /// as unused.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }
}
