using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.SidexisDriver;
using SidexisDriverSetup;
using SidexisLocalService;
using xlILGCh8eMUOGarfwX5;

namespace DriverHostExample
{
    /// <summary>
    /// The host's part: registers the driver, registers the acquisition server with the local system service
    /// (its stand-in on loopback), pushes the driver configuration and unregisters again.
    /// </summary>
    public static class Program
    {
        public static async Task<int> Main()
        {
            using var localService = new LocalServiceStandIn("<SidexisDriverOptions><AutoRotate>false</AutoRotate></SidexisDriverOptions>");

            var configuration = new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string>
                {
                    ["Sidexis:ServerAddress"] = "localhost",
                    ["Sidexis:Port"] = "42931",
                    ["VolumeGarbageCollection"] = "true"
                })
                .Build();
            var services = new ServiceCollection().AddSidexisDriver(configuration).BuildServiceProvider();

            var options = services.GetRequiredService<IOptions<SidexisOptions>>().Value;
            Console.WriteLine($"Driver registered: server {options.GetUrl()}, volume garbage collection {options.VolumeGarbageCollection}");

            var wrapper = services.GetRequiredService<ISidexisServerWrapper>();

            await wrapper.RegisterAcquisitionServer();
            Console.WriteLine($"Registered acquisition server: {localService.Registration}");
            await wrapper.RegisterAcquisitionServer();
            Console.WriteLine("Registered again: the service answered NO_ACTION");

            var driverOptions = new DriverOptions();
            driverOptions.SetProperties(new Dictionary<string, object> { ["AutoRotate"] = true });
            await wrapper.SetGlobalConfiguration(driverOptions);
            Console.WriteLine($"Configuration saved as {localService.ConfigTypeIdentifier}: {localService.ConfigXml}");

            try
            {
                await wrapper.CreateOrderModel(new Patient { FirstName = "Ada", LastName = "Example" }, "XRay2D");
            }
            catch (NotSupportedException e)
            {
                Console.WriteLine("Create order: " + e.Message);
            }

            await wrapper.UnregisterAcquisitionServer();
            Console.WriteLine($"Unregistered: registration is {localService.Registration ?? "empty"}");
            return 0;
        }
    }
}
