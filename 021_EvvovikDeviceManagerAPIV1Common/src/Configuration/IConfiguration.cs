namespace Evvovik.DeviceManager.API.V1.Common.Configuration
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents a configuration.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Gets or sets a configuration value.
        /// </summary>
        /// <param name="key">The configuration key.</param>
        /// <returns>The configuration value.</returns>
        string this[string key] { get; set; }

        /// <summary>
        /// Gets a configuration sub-section with the specified key.
        /// </summary>
        /// <param name="key">The key of the configuration section.</param>
        /// <returns>The <see cref="IConfigurationSection" />.</returns>
        IConfigurationSection GetSection(string key);

        /// <summary>
        /// Gets the immediate descendant configuration sub-sections.
        /// </summary>
        /// <returns>The configuration sub-sections.</returns>
        IEnumerable<IConfigurationSection> GetChildren();

        /// <summary>
        /// Returns true if the configuration-section exists within the configuration configuration file
        /// </summary>
        /// <returns>true if the configuration-section exists within the configuration configuration file.</returns>
        bool Exists();

        /// <summary>
        /// Returns the configuraction as Key-Value enumerable.
        /// </summary>
        /// <returns>Enumerable over all key value pairs.</returns>
        IEnumerable<KeyValuePair<string, string>> AsEnumerable();
    }
}
