/*
 * Adapts a Microsoft.Extensions.Configuration section to the program's own section and
 * configuration interfaces, forwarding every read and write to the wrapped framework section.
 * Navigation methods wrap each returned child in a new wrapper, so callers stay on the program's
 * interfaces throughout the tree.
 */
using Evvovik.DeviceManager.API.V1.Common.Configuration;
using System.Collections.Generic;
using System.Linq;
using ConfigurationSection = Microsoft.Extensions.Configuration.IConfigurationSection;


namespace Evvovik.DeviceManager.Configuration
{
    class ConfigurationSectionWrapper : IConfigurationSection, IConfiguration
    {
        readonly ConfigurationSection _section;
        public ConfigurationSectionWrapper(ConfigurationSection section)
        {
            _section = section;
        }
        public string Key => _section.Key;

        public string Path => _section.Path;

        public string Value { get => _section.Value; set => _section.Value = value; }

        public string this[string key] { get => _section[key]; set => _section[key] = value; }

        public IConfigurationSection GetSection(string key)
        {
            // The framework never returns null here: a missing key yields an empty section, so
            // callers should test Exists().
            return new ConfigurationSectionWrapper(_section.GetSection(key));
        }

        public IEnumerable<IConfigurationSection> GetChildren()
        {            
            // Select is lazy, so fresh wrappers are built on each enumeration.
            return _section.GetChildren().Select(it => new ConfigurationSectionWrapper(it));
        }

        public bool Exists()
        {
            // True when the section has a value or any children.
            return Microsoft.Extensions.Configuration.ConfigurationExtensions.Exists(_section);
        }

        public IEnumerable<KeyValuePair<string, string>> AsEnumerable()
        {
            return Microsoft.Extensions.Configuration.ConfigurationExtensions.AsEnumerable(_section);
        }
    }
}
