#:project ../Evvovik.ConfigCheck.Business.csproj
// Example: makes a PDATA folder with three devices (one without a serial number, one with an empty one, one with
// a serial number), points the options-manager stand-in at it and describes one answering device to the
// device-controller stand-in; then lists the devices without a serial number and repairs them.
using System;
using System.IO;
using Evvovik.ConfigCheck.Business;

var pdata = Path.Combine(Path.GetTempPath(), "ConfigCheckExample", "PDATA");
if (Directory.Exists(pdata))
{
    Directory.Delete(pdata, true);
}

void MakeDevice(string name, string ipAddress, string serialNumberElement)
{
    var folder = Directory.CreateDirectory(Path.Combine(pdata, "Metadata", "AcqSrvDevice", name, "1"));
    File.WriteAllText(Path.Combine(folder.FullName, "Device.metadata.xml"),
        $"<Collection><MetaData><Device><Name>{name}</Name><IpAddress>{ipAddress}</IpAddress>{serialNumberElement}</Device></MetaData></Collection>");
}

MakeDevice("UNIT-1", "127.0.10.21", "");
MakeDevice("UNIT-2", "127.0.10.22", "<SerialNumber></SerialNumber>");
MakeDevice("UNIT-3", "127.0.10.23", "<SerialNumber>SN-1000001</SerialNumber>");
File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "SidexisOptions.txt"), "DBDataPathMaster=" + pdata + "\n");
File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "NGCBCtlDevices.txt"), "127.0.10.21=SN-2150431\n");

var service = new ConfigCheckService();
Console.WriteLine("PDATA: " + service.GetPDataDirectory());
foreach (var device in service.CheckPDataDirectory())
{
    Console.WriteLine($"{device.Name} ({device.IpAddress}) has no serial number");
    Console.WriteLine(service.UpdateDevice(device, out var message) ? "  repaired" : "  not repaired: " + message.Split('\n')[0]);
}

Console.WriteLine("Still without a serial number: " + string.Join(", ", service.CheckPDataDirectory().ConvertAll(d => d.Name)));
