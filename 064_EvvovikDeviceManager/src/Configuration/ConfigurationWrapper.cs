/*
 * Adapts the framework's root configuration to the program's configuration interface, handing out
 * ConfigurationSectionWrapper instances for every section reached from it.
 */
using Evvovik.DeviceManager.API.V1.Common.Configuration;
using System.Collections.Generic;
using System.Linq;

namespace Evvovik.DeviceManager.Configuration
{
    class ConfigurationWrapper : IConfiguration
    {
        readonly Microsoft.Extensions.Configuration.IConfiguration _configuration;
        public ConfigurationWrapper(Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            _configuration = configuration;
        }
        public string this[string key] { get => _configuration[key]; set => _configuration[key] = value; }

        public IConfigurationSection GetSection(string key)
        {
            return new ConfigurationSectionWrapper(_configuration.GetSection(key));
        }

        public IEnumerable<IConfigurationSection> GetChildren()
        {
            return _configuration.GetChildren().Select(it => new ConfigurationSectionWrapper(it));
        }

        public bool Exists()
        {
            // The root is reported as existing unconditionally, unlike sections, which ask the
            // framework.
            return true;
        }

        public IEnumerable<KeyValuePair<string, string>> AsEnumerable()
        {
            // Flattens the whole tree into pairs whose keys are colon-separated paths.
            return Microsoft.Extensions.Configuration.ConfigurationExtensions.AsEnumerable(_configuration);
        }
    }
}
