namespace Evvovik.DeviceManager.API.V1.Common.Modularity
{
    using System;

    /// <summary>
    /// Declares that a module depends on another module.
    /// </summary>
    [AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ModuleDependencyAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleDependencyAttribute"/> class.
        /// </summary>
        /// <param name="moduleName">The name of the required module.</param>
        public ModuleDependencyAttribute(string moduleName)
        {
            // A class may carry this attribute several times, one per required module name.
            this.ModuleName = moduleName;
        }

        /// <summary>
        /// Gets the name of the required module.
        /// </summary>
        public string ModuleName { get; }
    }
}
