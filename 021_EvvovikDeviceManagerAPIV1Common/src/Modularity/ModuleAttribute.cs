namespace Evvovik.DeviceManager.API.V1.Common.Modularity
{
    using System;

    /// <summary>
    /// Defines a <see cref="IModule"/>
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the name of the module.
        /// </summary>
        public string ModuleName { get; set; }
    }
}
