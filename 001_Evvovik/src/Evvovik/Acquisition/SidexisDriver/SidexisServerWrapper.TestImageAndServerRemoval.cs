using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using Evvovik.Acquisition.AcsAdapter;
using Evvovik.Acquisition.AppService;
using Evvovik.Acquisition.Common.Codes.EventCodes;
using Evvovik.Acquisition.Common.Configuration.Options;
using Evvovik.Acquisition.Common.Interfaces;
using Evvovik.Acquisition.Common.Model;
using Evvovik.Acquisition.Common.Utils;
using Evvovik.Acquisition.Work;
using Evvovik.Api.AppServices.CommonTypes;

namespace Evvovik.Acquisition.SidexisDriver
{
    /// <summary> Wrapper class for Sidexis Server commands </summary>
    public partial class SidexisServerWrapper : ISidexisServerWrapper
    {
        /// <summary> Sends a test image to Sidexis for calibration </summary>
        /// <param name="typeIdentifier"> The driver Identifier </param>
        /// <param name="config"> The Driver Config containing calibration Data </param>
        public async Task SendTestImage(string typeIdentifier, XmlDocument config)
        {
            using (var configStream = new MemoryStream())
            {
                config.Save(configStream);
                // Saving leaves the position at the end of the stream, so it is rewound to send
                // the whole document rather than nothing.
                configStream.Seek(0L, SeekOrigin.Begin);
                await _client.SendTestImage(configStream, typeIdentifier);
            }
        }

        /// <summary>Removes the option of this server from the Sidexis Server configuration</summary>
        public async Task RemoveServerFromConfiguration()
        {
            // An empty result means the server holds no stored configuration, so there is nothing
            // to remove or save.
            byte[] configData = await _client.GetConfiguration("SidexisServer");
            if (configData.Length == 0)
            {
                return;
            }

            // Clearing the resolver stops loading from fetching external entities or DTDs named in
            // the server data.
            var config = new XmlDocument { XmlResolver = null };
            using (var configStream = new MemoryStream(configData))
            {
                config.Load(configStream);
            }

            // An explicitly configured address takes precedence; otherwise the local address is
            // found from the hint and port.
            var serverAddress = _sidexisOptions.ServerAddress ??
                                Utils.GetLocalIpAddress(_sidexisOptions.AddressHint, (int)_sidexisOptions.Port);

            // Only the first option matching either name is removed per call; any further match
            // stays in the saved configuration.
            XmlNode serverAddressNode = config.SelectSingleNode($"/options/option[@name = '{ServerProperty.SidexisOptions}' or @name = '{serverAddress}']");
            if (serverAddressNode == null)
            {
                return;
            }

            // The configuration is saved only when a node was removed, so an absent entry causes
            // no write.
            serverAddressNode.ParentNode.RemoveChild(serverAddressNode);
            await SaveConfiguration(config, "SidexisServer");
        }
    }
}
