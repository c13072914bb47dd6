using System;
using System.ComponentModel;
using System.Resources;

namespace Evvovik.DeviceManager.Common.Tools.EnumHelper
{
    /// <summary>
    /// Description read from a resource class by key, in the current UI culture.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private readonly ResourceManager _resourceManager;
        private readonly string _resourceKey;

        public LocalizedDescriptionAttribute(Type resourceType, string resourceKey)
        {
            _resourceManager = new ResourceManager(resourceType);
            _resourceKey = resourceKey;
        }

        /// <summary>
        /// Falls back to the key when the resource has no text for it.
        /// </summary>
        public override string Description
        {
            get
            {
                var description = _resourceManager.GetString(_resourceKey);
                return string.IsNullOrEmpty(description) ? _resourceKey : description;
            }
        }
    }
}
