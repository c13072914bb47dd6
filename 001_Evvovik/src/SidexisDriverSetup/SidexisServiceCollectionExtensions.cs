namespace SidexisDriverSetup
{
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;
    using Evvovik.Acquisition.SidexisDriver;

    /// <summary>
    /// Defines the Service Registration of dependancies
    /// </summary>
    public static class SidexisServiceCollectionExtensions
    {
        /// <summary>
        /// Registers all necessary dependancies for the Sidexis driver to the <see cref="IServiceCollection"/>
        /// </summary>
        /// <returns>Services</returns>
        public static IServiceCollection AddSidexisDriver(this IServiceCollection services, IConfiguration configuration)
        {
            // This is read from the configuration root, not from the "Sidexis" section, so a
            // VolumeGarbageCollection key inside that section is always overridden. A missing key
            // gives false.
            var volumeGarbageCollection = configuration.GetValue<bool>("VolumeGarbageCollection");
            services.Configure<SidexisOptions>(configuration.GetSection("Sidexis"));
            // Configure actions run in registration order, so this override must stay after the
            // section binding or the section value would win.
            services.Configure<SidexisOptions>(c =>
            {
                c.VolumeGarbageCollection = volumeGarbageCollection;
            });
            // A singleton, so every consumer shares one wrapper for the process lifetime.
            // SidexisServerClient (ISidexisServerClient) is not registered: it stays out of the build,
            // because its service clients are absent or stand behind the hidden string table.
            services.AddSingleton<ISidexisServerWrapper, SidexisServerWrapper>();
            return services;
        }
    }
}
