/*
 * Removes this machine's acquisition setup by building a generic host, binding ProvisioningOptions
 * from its configuration, then running the removal steps in a fixed order. The steps unregister
 * the acquisition server through the driver wrapper, stop and delete two Windows services with
 * sc.exe, act on a configured device URL and, in production only, delete the configured user. Each
 * step catches and logs its own exceptions, so one failing step does not stop the later ones. The
 * static environment, options and logger are set once in Main and read by the steps, so Main must
 * set them before any step runs.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using NLog.Extensions.Logging;
using Evvovik.Acquisition.Common.Options.DatacontainerManagement;
using Evvovik.Acquisition.SidexisDriver;
using Evvovik.Acquisition.Tools.Common.Extensions;
using Evvovik.Acquisition.Tools.Common.Helpers;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Evvovik.Acquisition.Tools.Common.Helpers.Processes;
using Evvovik.Acquisition.Web.Core.Common.NodeAuthentication;
using SidexisDriverSetup;

namespace Evvovik.Acquisition.Tools.UnProvisioning
{
    public class UnProvisioning
    {
        /// <summary>
        /// Read by RemoveServiceUser to decide whether the user is deleted.
        /// </summary>
        private static IHostEnvironment _environment;
        /// <summary>
        /// Starts as an empty instance so it is never null; Main fills its properties by binding
        /// the built configuration.
        /// </summary>
        private static ProvisioningOptions _options = new ProvisioningOptions();
        /// <summary>
        /// Null until Main resolves it, and every step logs through it.
        /// </summary>
        private static ILogger<UnProvisioning> _logger;

        /// <summary>
        /// Released as soon as the client reports that its initialization is done.
        /// </summary>
        private static SemaphoreSlim _sidexiClientInit = new SemaphoreSlim(0, 1);

        public UnProvisioning()
        {
        }

        static async Task Main(string[] args)
        {
            // Covers host building, binding and service resolution as well; only the message
            // reaches the console here, because the logger may not have been created yet.
            try
            {
                var host = CreateHostBuilder(args).Build();
                _environment = host.Services.GetService<IHostEnvironment>();

                var config = host.Services.GetService<IConfiguration>();
                // Binds after the host is built, so User and the other options also see values
                // from the per-user settings file.
                config.Bind(_options);

                _logger = host.Services.GetService<ILogger<UnProvisioning>>();
                _logger.LogInformation("Unprovisioning started.");

                // GetRequiredService throws when nothing is registered, which lands in the outer
                // catch before any step runs.
                ISidexisServerWrapper sidexisServerWrapper = host.Services.GetRequiredService<ISidexisServerWrapper>();
                // The client that would report its initialization here (EvvovikClient.EvvovikApiClient)
                // stands behind the hidden string table and is not in the build, so nothing releases
                // the semaphore and the wait below runs into its timeout.

                // before doing anything else, wait for the client initialization
                await _sidexiClientInit.WaitAsync(2000);

                // Unregistering, services, device, then user: each awaited step finishes before
                // the next starts, and none of them rethrows.
                await RemoveAcquisitionServerRegistration(sidexisServerWrapper);
                await RemoveServices();
                await RemoveDevice(config);
                RemoveServiceUser(host.Services.GetRequiredService<UserHandler>());

                _logger.LogInformation("Unprovisioning finished.");
                // Both the success and the failure path wait 3000 ms before Main returns.
                await Task.Delay(3000);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                await Task.Delay(3000);
            }
        }

        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
                .ConfigureLogging((context, logging) =>
                {
                    // SetMinimumLevel below lets every level through the Microsoft filter, so the
                    // rules loaded from nlog.config decide what is written.
                    NLog.LogManager.LoadConfiguration("nlog.config");

                    logging.AddNLog(context.Configuration);

                    // enable detail logging
                    logging.SetMinimumLevel(Microsoft.Extensions.Logging.LogLevel.Trace);
                })
                .ConfigureAppConfiguration((context, builder) =>
                {
                    // In Development, only the running account's LocalApplicationData file is
                    // added, and User is not consulted.
                    if (context.HostingEnvironment.IsDevelopment())
                    {
                        var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        var generalConfigurationFile = Path.Combine(appDataPath, "Evvovik", "Evvovik Windows Acquisition Client", "generalconfiguration.json");
                        // optional: true lets a missing file pass without error.
                        builder.AddWritableXmlFile(generalConfigurationFile, optional: true, reloadOnChange: true);
                        return;
                    }

                    // Builds the sources added so far only to read User, because the per-user
                    // file below can only be located once the account name is known.
                    var configuration = builder.Build();
                    // A separate instance from _options, used only to learn User while the sources
                    // are still being assembled.
                    var options = new ProvisioningOptions();
                    configuration.Bind(options);

                    // Built by hand with a null logger because the service container does not
                    // exist yet at this stage.
                    var userHandler = new UserHandler(NullLogger<UserHandler>.Instance);
                    // If the user is unknown or has no home directory, no per-user file is added
                    // and only the default sources apply.
                    if (!userHandler.Exists(options.User))
                    {
                        return;
                    }

                    var userHomeDir = userHandler.GetUserHomeDir(options.User);
                    if (string.IsNullOrEmpty(userHomeDir))
                    {
                        return;
                    }

                    // For a home directory C:\Users\svc this gives
                    // C:\Users\svc\AppData\Local\Evvovik\Evvovik Windows Acquisition
                    // Client\generalconfiguration.json.
                    var userConfigurationFile = Path.Combine(userHomeDir, "AppData", "Local", "Evvovik", "Evvovik Windows Acquisition Client", "generalconfiguration.json");
                    builder.AddWritableXmlFile(userConfigurationFile, optional: true, reloadOnChange: true);
                })
                .ConfigureServices((context, services) =>
                {
                    ConfigureServices(context.Configuration, services);
                });

        private static void ConfigureServices(IConfiguration configuration, IServiceCollection services)
        {
            // Open generic registration: any Evvovik ILogger<T> request resolves to
            // LoggerAdapter<T> for the same T.
            services.AddTransient(typeof(Evvovik.Acquisition.Common.Logging.ILogger<>), typeof(Evvovik.Acquisition.Common.Logging.LoggerAdapter<>));

            services.AddTransient<LsaWrapper>();
            services.AddTransient<UserHandler>();
            services.AddTransient<FirewallHandler>();
            services.AddTransient<CertificateHelper>();

            services.AddSidexisDriver(configuration);

            // settings from appsettings.json
            services.Configure<SidexisOptions>(configuration.GetSection("SidexisOptions"));
            services.Configure<NodeAuthenticationOptions>(configuration.GetSection(nameof(NodeAuthenticationOptions)));

            var section = configuration.GetSection(nameof(NodeAuthenticationOptions));
            services.Configure<NodeAuthenticationOptions>(section);
            // Configure actions run in registration order, so this one runs after the section
            // binding and sets DevelopmentMode even if the file says false. It only applies when
            // the section exists and the environment name matches Development, ignoring case.
            if (section.Exists() && string.Equals(configuration[HostDefaults.EnvironmentKey], Environments.Development, StringComparison.OrdinalIgnoreCase))
            {
                services.Configure<NodeAuthenticationOptions>(options => options.DevelopmentMode = true);
            }

            services.Configure<DataContainerOptions>(configuration.GetSection("DataContainerOptions"));
        }

        private static async Task RemoveAcquisitionServerRegistration(ISidexisServerWrapper sidexisServerWrapper)
        {
            try
            {
                // Only the message is logged on failure, not the exception object, so the stack
                // trace is lost.
                await sidexisServerWrapper.UnregisterAcquisitionServer();

                _logger.LogInformation("Reference to acquisition server removed.");
            }
            catch (Exception ex)
            {
                _logger.LogError("Failed to remove acquisition server registration. " + ex.Message);
            }
        }

        private static async Task RemoveDevice(IConfiguration configuration)
        {
            try
            {
                // Read straight from configuration rather than from the bound options; an absent
                // or empty value ends the step without logging anything.
                var deviceUrl = configuration.GetSection("NodeAuthenticationOptions")["NodeDeviceUrl"];
                if (string.IsNullOrEmpty(deviceUrl))
                {
                    return;
                }

                _logger.LogInformation("Removing device " + deviceUrl);

                // The device is revoked through EvvovikClient.EvvovikApiClient.DeleteNodeClient; that
                // client is not in the build (hidden string table), so this step fails here.
                throw new NotSupportedException("EvvovikClient.EvvovikApiClient (DeleteNodeClient) is not in this build.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to revoke device. " + ex.Message);
            }
        }

        private static async Task RemoveServices()
        {
            // Handled in this order; a failure on the first name is logged and the loop still
            // moves on to the second.
            var serviceNames = new string[] { "Evvovik Acquisition Server", "Evvovik Windows Service" };

            foreach (var serviceName in serviceNames)
            {
                try
                {
                    _logger.LogInformation("Removing service " + serviceName);

                    // If stopping throws, the delete for that same service is skipped, because
                    // both calls share one try block.
                    await ProcessHandler.StartProcessAndWaitAsync("sc.exe", "stop \"" + serviceName + "\"");
                    await ProcessHandler.StartProcessAndWaitAsync("sc.exe", "delete \"" + serviceName + "\"");
                }
                catch (Exception ex)
                {
                    // The ServiceName placeholder is filled from the argument array, so the name
                    // is kept as a structured property.
                    _logger.LogError(ex, "Failed to remove service {ServiceName}.", new object[] { serviceName });
                }
            }

            // Logged even when one or both services failed above.
            _logger.LogInformation("Services removed.");
        }

        private static void RemoveServiceUser(UserHandler userHandler)
        {
            // only in production stage remove user
            if (!_environment.IsProduction())
            {
                return;
            }

            try
            {
                // Uses the User bound in Main, which may come from the per-user settings file.
                userHandler.DeleteUser(_options.User);

                // Logged only when DeleteUser returns without throwing.
                _logger.LogInformation("User removed.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to remove user. " + ex.Message);
            }
        }

        private static void RemoveFirewallRules()
        {
            try
            {
                var firewallHandler = new FirewallHandler();

                firewallHandler.DeleteRules("localhost-");
                firewallHandler.DeleteRules("client-");
                firewallHandler.DeleteRules("sirexec-");

                _logger.LogInformation("Firewall rules removed.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to remove firewall rules. " + ex.Message);
            }
        }
    }
}
