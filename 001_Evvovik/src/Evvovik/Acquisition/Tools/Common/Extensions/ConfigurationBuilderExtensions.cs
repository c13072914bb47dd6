using Microsoft.Extensions.Configuration;

namespace Evvovik.Acquisition.Tools.Common.Extensions
{
    public static class ConfigurationBuilderExtensions
    {
        /// <summary>
        /// Adds the settings file as an XML configuration source.
        /// </summary>
        public static IConfigurationBuilder AddWritableXmlFile(this IConfigurationBuilder builder, string path, bool optional, bool reloadOnChange)
        {
            return builder.AddXmlFile(path, optional, reloadOnChange);
        }
    }
}
