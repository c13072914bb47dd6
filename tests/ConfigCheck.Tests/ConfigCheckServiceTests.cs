using System;
using System.IO;
using System.Linq;
using Evvovik.ConfigCheck.Business;
using Xunit;

namespace ConfigCheck.Tests
{
    public class ConfigCheckServiceTests
    {
        /// <summary>
        /// Writes Metadata/AcqSrvDevice/&lt;name&gt;/1/Device.metadata.xml under pdata. deviceXml
        /// is inserted right after the Name element.
        /// </summary>
        private static void MakeDevice(string pdata, string name, string deviceXml)
        {
            var folder = Directory.CreateDirectory(Path.Combine(pdata, "Metadata", "AcqSrvDevice", name, "1"));
            File.WriteAllText(Path.Combine(folder.FullName, "Device.metadata.xml"), "<Collection><MetaData><Device><Name>" + name + "</Name>" + deviceXml + "</Device></MetaData></Collection>");
        }

        [Fact]
        public void ConfigCheckService_RepairsDevicesWithoutSerialNumber_AndReportsDeviceThatDoesNotAnswer()
        {
            var pdata = Path.Combine(Path.GetTempPath(), "ConfigCheckTests_" + Guid.NewGuid().ToString("N"));
            // A has no serial number, B an empty one, C a filled one, and D neither IP address nor
            // serial number.
            MakeDevice(pdata, "A", "<IpAddress>127.0.0.1</IpAddress>");
            MakeDevice(pdata, "B", "<IpAddress>127.0.0.2</IpAddress><SerialNumber></SerialNumber>");
            MakeDevice(pdata, "C", "<IpAddress>127.0.0.3</IpAddress><SerialNumber>SN-3</SerialNumber>");
            MakeDevice(pdata, "D", "");
            // the options-manager and device-controller stand-ins read their files beside their assemblies
            File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "SidexisOptions.txt"), "DBDataPathMaster=" + pdata);
            File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "NGCBCtlDevices.txt"), "127.0.0.1=SN-1\n127.0.0.3=SN-3\n");
            try
            {
                var service = new ConfigCheckService();
                Assert.Equal(pdata, service.GetPDataDirectory());

                // Only A and B are reported: C already has a serial number and D is left out. The
                // names are sorted so the indices below are fixed.
                var devices = service.CheckPDataDirectory().OrderBy(d => d.Name).ToList();
                Assert.Equal(new[] { "A", "B" }, devices.Select(d => d.Name));

                Assert.True(service.UpdateDevice(devices[0], out _));
                Assert.Contains("<SerialNumber>SN-1</SerialNumber>", File.ReadAllText(Path.Combine(pdata, "Metadata", "AcqSrvDevice", "A", "1", "Device.metadata.xml")));

                Assert.False(service.UpdateDevice(devices[1], out var message));
                Assert.Contains("No answer from device 127.0.0.2", message);

                // After A is repaired, only B is still reported.
                Assert.Equal(new[] { "B" }, service.CheckPDataDirectory().Select(d => d.Name));
            }
            finally
            {
                // Runs even when an assertion fails. The two .txt files beside the assemblies stay
                // in place.
                Directory.Delete(pdata, true);
            }
        }
    }
}
