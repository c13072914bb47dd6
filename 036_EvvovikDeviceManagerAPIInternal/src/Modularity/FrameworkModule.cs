using System;

namespace Evvovik.DeviceManager.API.Internal.Modularity
{
    /// <summary>
    /// This attribute is used to mark a module as a framework module (package component).
    /// Only framework modules will be started.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FrameworkModule : Attribute
    {
    }
}
