/*
 * Pushes driver settings to a remote provisioning service as JSON and registers this machine as an
 * acquisition server in an XML configuration. The upload path serializes the options, wraps the
 * UTF-8 bytes in a stream and awaits the API client. The restore path builds a server record,
 * serializes it to XML and moves it into the current configuration document. Any earlier record
 * for the same machine is replaced, then the document is saved and FixOldConfig runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Newtonsoft.Json;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Utils;

namespace Evvovik.Acquisition.SidexisDriver
{
    public partial class SidexisServerWrapper : ISidexisServerWrapper
    {
        private async Task UploadStateToSidexisDataProvisioningService(DriverOptions configuration)
        {
            var stateForUri = JsonConvert.SerializeObject(configuration, Newtonsoft.Json.Formatting.Indented);

            // The using block disposes the stream even if the upload throws.
            using (var ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(stateForUri)))
            {
                await _sidexisApiClient.UploadStateAsync(ms, "").ConfigureAwait(false);
            }
        }

        private async Task SendRestoreStateRequest()
        {
            var res = new List<string>();
            // The supported list is fixed to these two types, whatever device type is configured.
            res.Add(DEVICE_TYPE.DEVICE_TYPE_OP_S.ToString());
            res.Add(DEVICE_TYPE.DEVICE_TYPE_OP_SL.ToString());

            // A null device type is stored when the default-type option is set.
            string deviceType = _sidexisOptions.UseDefaultDeviceType ? null : CurrentDeviceType;

            // An explicit machine id takes precedence; otherwise the address is resolved from the
            // host name and ping port.
            var hostAddress = _sidexisOptions.SidexisSoftwareMachineId ??
                              Utils.GetLocalIpAddress(_sidexisOptions.SidexisSoftwareHostName, _sidexisOptions.PingPort);

            var acqServer = new AcquisitionServer();
            acqServer.MachineIdentifier = hostAddress;
            acqServer.CommandPort = 52838;
            acqServer.ResultPort = 52839;
            acqServer.HostName = Environment.MachineName;
            acqServer.DeviceType = deviceType;
            acqServer.SupportedDeviceTypes = res;

            XmlNode serverNode = XmlHelper<AcquisitionServer>.SerializeToXml(acqServer).DocumentElement;

            var stateDocXml = await GetCurrentConfig();
            // The node belongs to another XmlDocument and must be imported (deep copy) before it
            // can be appended here.
            serverNode = stateDocXml.ImportNode(serverNode, true);

            var serversNode = stateDocXml.SelectSingleNode("");
            // The lookup key combines the machine name and host address, so re-registering
            // replaces the entry instead of duplicating it.
            var existingServerNode = stateDocXml.SelectSingleNode(string.Concat(new[] { "", Environment.MachineName, "", hostAddress, "" }));

            if (serversNode == null)
            {
                serversNode = stateDocXml.CreateElement("");
                stateDocXml.AppendChild(serversNode);
            }

            if (existingServerNode != null)
            {
                serversNode.RemoveChild(existingServerNode);
            }

            serversNode.AppendChild(serverNode);

            // The config is saved before FixOldConfig runs, and that order is kept.
            await SaveConfig(stateDocXml, "").ConfigureAwait(false);
            await FixOldConfig().ConfigureAwait(false);
        }
    }
}
