using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Evvovik.Acquisition.SidexisDriver;
using SidexisDriverSetup;
using SidexisLocalService;
using xlILGCh8eMUOGarfwX5;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Driver.Tests
{
    /// <summary>
    /// The driver and UnProvisioning against the local system service stand-in on localhost:23999 and the
    /// Windows administration stand-ins.
    /// </summary>
    public class DriverTests
    {
        /// <summary>
        /// Uses an empty in-memory configuration, so no configuration key is set for the driver.
        /// </summary>
        private static ISidexisServerWrapper CreateWrapper()
        {
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>()).Build();
            return new ServiceCollection().AddSidexisDriver(configuration).BuildServiceProvider()
                .GetRequiredService<ISidexisServerWrapper>();
        }

        [Fact]
        public async Task RegisterAcquisitionServer_registers_once_and_takes_NO_ACTION_as_done()
        {
            using var service = new LocalServiceStandIn("<Options />");
            var wrapper = CreateWrapper();

            // Both calls reach the service (2 requests). The second finds the registration present
            // and must not throw.
            await wrapper.RegisterAcquisitionServer();
            await wrapper.RegisterAcquisitionServer();

            Assert.Equal("localhost:7999", service.Registration);
            Assert.Equal(2, service.Requests.Count(r => r.StartsWith("RegisterAcquisitionServer")));
        }

        [Fact]
        public async Task RegisterAcquisitionServer_refused_throws_with_the_service_message()
        {
            // The service refuses because of the differing secret. Its message INVALID_SECRET
            // becomes the exception message and nothing is registered.
            using var service = new LocalServiceStandIn("<Options />", secret: "another-secret");

            var error = await Assert.ThrowsAsync<InvalidOperationException>(() => CreateWrapper().RegisterAcquisitionServer());

            Assert.Equal("INVALID_SECRET", error.Message);
            Assert.Null(service.Registration);
        }

        [Fact]
        public async Task SetGlobalConfiguration_writes_driver_options_into_the_server_configuration()
        {
            // Only AutoRotate changes. The unrelated Other element and the element order must
            // survive the rewrite.
            using var service = new LocalServiceStandIn("<Options><Imaging><AutoRotate>false</AutoRotate></Imaging><Other>1</Other></Options>");
            var driverOptions = new DriverOptions();
            driverOptions.SetProperties(new Dictionary<string, object> { ["AutoRotate"] = true });

            await CreateWrapper().SetGlobalConfiguration(driverOptions);

            Assert.Equal("<Options><Imaging><AutoRotate>true</AutoRotate></Imaging><Other>1</Other></Options>", service.ConfigXml);
            // a reader of the configuration (XmlSerializer, xs:boolean) takes the value back
            var autoRotate = XDocument.Parse(service.ConfigXml).Descendants("AutoRotate").Single();
            Assert.True((bool)new XmlSerializer(typeof(bool), new XmlRootAttribute("AutoRotate")).Deserialize(autoRotate.CreateReader()));
            // The configuration has to be stored under exactly this type identifier.
            Assert.Equal("CaptureModules.SidexisDriver.SidexisDriverOptions", service.ConfigTypeIdentifier);
        }

        [Fact]
        public async Task UnProvisioning_runs_its_steps_against_the_stand_ins()
        {
            using var service = new LocalServiceStandIn("<Options />");
            // Trailing separator removed so Name and Parent give the last two folders of the
            // output path, which are reused below.
            var testDir = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var root = testDir;
            // Walks up to the folder holding 001_Evvovik. If no such folder is found, Parent
            // becomes null and the loop ends in a NullReferenceException.
            while (!Directory.Exists(Path.Combine(root.FullName, "001_Evvovik")))
            {
                root = root.Parent;
            }

            var programDir = Path.Combine(root.FullName, "001_Evvovik", "bin", "Evvovik.Acquisition.Tools.UnProvisioning", testDir.Parent.Name, testDir.Name);
            var record = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            var startInfo = new ProcessStartInfo("dotnet", "Evvovik.Acquisition.Tools.UnProvisioning.dll")
            {
                WorkingDirectory = programDir,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            // The stubs folder comes first on PATH, so its commands are found before the system's.
            // Each call is written to the file named by WINDOWS_ADMIN_RECORD.
            startInfo.Environment["PATH"] = Path.Combine(root.FullName, "stubs", "WindowsAdmin") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
            startInfo.Environment["WINDOWS_ADMIN_RECORD"] = record;
            startInfo.Environment["DOTNET_ENVIRONMENT"] = "Production";

            using var process = Process.Start(startInfo);
            // Output is read to the end before waiting for exit, so a full pipe buffer cannot
            // block the child process.
            var output = await process.StandardOutput.ReadToEndAsync();
            await process.WaitForExitAsync();

            Assert.Contains("UnregisterAcquisitionServer {}", service.Requests);
            // Order matters: each service is stopped before it is deleted, and the user is removed
            // only after both services.
            Assert.Equal(new[]
            {
                "user exists evvovik-service",
                "sc.exe stop Evvovik Acquisition Server",
                "sc.exe delete Evvovik Acquisition Server",
                "sc.exe stop Evvovik Windows Service",
                "sc.exe delete Evvovik Windows Service",
                "user delete evvovik-service"
            }, File.ReadAllLines(record));
            // A failed revocation is reported but does not stop the later steps.
            Assert.Contains("Failed to revoke device.", output);
            Assert.Contains("Unprovisioning finished.", output);
            File.Delete(record);
        }
    }
}
