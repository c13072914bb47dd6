/*
 * Reads the acquisition server's configuration as XML over the Sidexis command channel and, in the
 * legacy layout, prunes the DataServer entry that points at this workstation. Both methods fetch
 * raw bytes with SendCommandByteAsync and parse them into an XmlDocument. An empty reply ends the
 * fix early, but makes the reader return a default V2 configuration serialized to XML. The fix
 * method writes the document back and logs any failure rather than rethrowing it.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.Extensions.Options;
using Evvovik.Acquisition.AcquisitionServer.Core.Base;
using Evvovik.Acquisition.AcquisitionServer.Core.Devices;
using Evvovik.Acquisition.AcquisitionServer.Core.Devices.Endpoints.Michelson;
using Evvovik.Acquisition.Common.Logging;
using Evvovik.Acquisition.Common.Options;
using Evvovik.Acquisition.Common.Utils;
using Evvovik.Acquisition.SidexisDriver.Common;

namespace Evvovik.Acquisition.SidexisDriver
{
    public partial class SidexisServerWrapper : ISidexisServerWrapper
    {
        private const string LegacyConfigurationXPath = "/LegacyConfiguration";
        private const string StaleDataServerXPathStart = "/LegacyConfiguration/Workstation[@Name='";
        private const string StaleDataServerXPathMiddle = "']/DataServer[HostName='";
        private const string StaleDataServerXPathEnd = "']";

        public async Task FixOldConfigurationAsync()
        {
            try
            {
                var configData = await SendCommandByteAsync(_messageFactory, MessageDefinitions.C_CFG_GetConfiguration);
                if (configData.Length == 0)
                {
                    return;
                }

                using (var stream = new MemoryStream(configData))
                {
                    var config = new XmlDocument();
                    config.Load(stream);

                    XmlNode legacyNode = config.SelectSingleNode(LegacyConfigurationXPath);
                    XmlNode staleNode = config.SelectSingleNode(string.Concat(new[]
                    {
                        StaleDataServerXPathStart,
                        Environment.MachineName,
                        StaleDataServerXPathMiddle,
                        Utils.GetLocalIpAddress(_sidexisOptions.IpAddress, (int)_sidexisOptions.IpPort),
                        StaleDataServerXPathEnd
                    }));

                    // The stale entry is removed only when the document also has a
                    // LegacyConfiguration root, but the document is written back either way.
                    if (legacyNode != null && staleNode != null)
                    {
                        staleNode.ParentNode?.RemoveChild(staleNode);
                    }

                    await WriteConfigurationAsync(config, MessageDefinitions.C_CFG_GetConfiguration);
                }
            }
            catch (Exception e)
            {
                // A failure in fetching, parsing or writing is logged here and swallowed, so
                // callers get no exception from this method.
                _logger.Error("Fixing old configuration not successful", e);
            }
        }

        public async Task<XmlDocument> ReadConfigurationAsync()
        {
            var configData = await SendCommandByteAsync(_messageFactory, MessageDefinitions.C_CFG_GetConfigurationV2);
            // An empty reply yields a freshly constructed ExtendedAcquisitionServerConfigurationV2
            // serialized to XML, so callers still receive a document when the server sends
            // nothing.
            if (configData.Length == 0)
            {
                _logger.Debug("Short read configuration fallback to deprecated getter");
                return XmlHelper<ExtendedAcquisitionServerConfigurationV2>.SerializeToXml(new ExtendedAcquisitionServerConfigurationV2());
            }

            _logger.Debug($"config is: {configData.Length} bytes");
            using (var stream = new MemoryStream(configData))
            {
                var config = new XmlDocument();
                config.Load(stream);
                return config;
            }
        }
    }
}
