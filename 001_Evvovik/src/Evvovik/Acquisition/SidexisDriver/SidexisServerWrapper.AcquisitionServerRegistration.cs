/*
 * Registers, unregisters and configures this acquisition server through a local HTTP service on
 * port 23999. SetGlobalConfiguration runs three awaited steps in a fixed order: it rewrites the
 * second line of a launcher INI file under the local application-data folder, fetches the server's
 * current configuration XML, then applies the given options to that document and posts it back.
 * Each request builds its own JSON body and its own client, disposed when the method returns, so
 * no state is carried between calls.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using NLog;
using Evvovik.Acquisition.Common.DataStorage;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Logging;
using xlILGCh8eMUOGarfwX5;
using Evvovik.Acquisition.Common.Utils;
using Evvovik.Acquisition.Localization;
using Evvovik.Api.AppServices.Latest.Types.Device;
using Evvovik.Api.AppServices.Latest.Types.Order;
using Evvovik.Api.AppServices.Latest.Types.Patient;
using System;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using AsLog = Evvovik.Acquisition.Common.Logging;

namespace Evvovik.Acquisition.SidexisDriver
{
    public partial class SidexisServerWrapper : ISidexisServerWrapper
    {
        public async Task SetGlobalConfiguration(DriverOptions configuration)
        {
            await FixOldConfig();
            var fixedConfig = await GetCurrentConfiguration();
            // fixedConfig is passed by ref, so the helper may replace the document itself;
            // whatever the variable holds after this call is what gets uploaded.
            XmlSchema_0_0_49_To_0_0_60_Optional.ReplaceAllPropertysRecursively(ref fixedConfig, configuration);
            // The type identifier names the configuration entry the service updates with this XML.
            await UpdateAcquisitionServerConfiguration(fixedConfig, "CaptureModules.SidexisDriver.SidexisDriverOptions");
        }

        public async Task RegisterAcquisitionServer()
        {
            // Serialized by Newtonsoft with the anonymous type's member names, giving a body such
            // as {"Hostname":"localhost","Port":7999,"Secret":...}.
            var registrationObject = new
            {
                Hostname = "localhost",
                Port = 7999,
                Secret = "<registration-secret>"
            };
            var content = new StringContent(JsonConvert.SerializeObject(registrationObject), Encoding.UTF8, "application/json");
            using var client = new SidexisSystemDebugHttpClient();
            var response = await client.PostAsync("http://localhost:23999/api/v0/Services/sidexis/RegisterAcquisitionServer", content);

            // Only a 400 response is examined here; a success, or any other status, returns
            // without raising an error.
            if (!response.IsSuccessStatusCode && response.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                var error = JsonConvert.DeserializeObject<Evvovik.Api.AppServices.CommonTypes.CommonApiErrorResult>(await response.Content.ReadAsStringAsync());
                // A 400 whose message contains "NO_ACTION" is accepted as a normal outcome; any
                // other 400 message is raised as an InvalidOperationException carrying that text.
                if (!error.Message.Contains("NO_ACTION"))
                    throw new InvalidOperationException(error.Message);
            }
        }

        /// <summary>
        /// Contains no await, so it runs synchronously even though it is declared async.
        /// </summary>
        private async Task FixOldConfig()
        {
            try
            {
                var applicationData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                var servicesTrusted = Path.Combine(applicationData, "Sidexis 4", "ServicesTrusted");
                var sidexisServerLauncher = Path.Combine(servicesTrusted, @"SidexisServerLauncher.ini");
                // A missing file, or one with fewer than two lines (the write below needs index
                // 1), throws and ends up in the catch block.
                var sidexisServerLauncherContent = File.ReadAllLines(sidexisServerLauncher);
                // Replaces the second line with an entry whose quoted value is the server
                // executable's full path under the local application-data folder; every other line
                // is written back unchanged.
                sidexisServerLauncherContent[1] = "SidexisServer.exe = \"" + Path.Combine(applicationData, "Sidexis 4", "SidexisServer.exe") + "\"";
                File.WriteAllLines(sidexisServerLauncher, sidexisServerLauncherContent);
            }
            catch (Exception ex)
            {
                // Failures are only printed to the console, so SetGlobalConfiguration carries on
                // to the fetch step.
                Console.WriteLine(ex.Message);
            }
        }

        private async Task<XmlDocument> GetCurrentConfiguration()
        {
            // IncludePublicParameter is set to true in the request for logical locations.
            var sslInfosRequest = new Evvovik.Api.AppServices.CommonTypes.Sidexis.SidexisSystem.SLLInfosRequest
            {
                IncludePublicParameter = true
            };

            var json = JsonConvert.SerializeObject(sslInfosRequest);

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            try
            {
                using var client = new SidexisSystemDebugHttpClient();
                var response = await client.PostAsync("http://localhost:23999/api/v0/Services/sidexis/GetServerLogicalLocations", content);
                var result = await response.Content.ReadAsStringAsync();
                // The response is read as dynamic JSON; its ConfigXml property must hold the XML
                // text, or the member access or the parse throws.
                var jsonResponse = JsonConvert.DeserializeObject<dynamic>(result);
                var xmldata = new XmlDocument();
                xmldata.LoadXml(jsonResponse.ConfigXml.ToString());
                return xmldata;
            }
            catch (Exception ex)
            {
                // Any failure, whether in transport, a missing ConfigXml or malformed XML, makes
                // this method return null instead of a document.
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        private async Task UpdateAcquisitionServerConfiguration(XmlDocument config, string typeIdentifier)
        {
            var sslInfosRequest = new Evvovik.Api.AppServices.CommonTypes.Sidexis.SidexisSystem.SetSLLParameterRequest
            {
                Parameter = new[]
                {
                    new Evvovik.Api.AppServices.CommonTypes.Sidexis.SidexisSystem.SetSLLParameter
                    {
                        // InnerXml carries the whole document as one string inside the JSON
                        // request body.
                        ConfigXml = config.InnerXml,
                        TypeIdentifier = typeIdentifier
                    }
                }
            };

            var json = JsonConvert.SerializeObject(sslInfosRequest);

            var content = new StringContent(json, Encoding.UTF8, "application/json");
            using var client = new SidexisSystemDebugHttpClient();
            // An unsuccessful status raises an exception here.
            var response = await client.PostAsync("http://localhost:23999/api/v0/Services/sidexis/UpdateServerConfiguration", content);
            response.EnsureSuccessStatusCode();
        }

        public async Task UnregisterAcquisitionServer()
        {
            // The body is an empty JSON object, and the response status is not read after the
            // call.
            var content = new StringContent("{}", Encoding.UTF8, "application/json");
            using var client = new SidexisSystemDebugHttpClient();
            var response = await client.PostAsync("http://localhost:23999/api/v0/Services/sidexis/UnregisterAcquisitionServer", content);
        }
    }
}
