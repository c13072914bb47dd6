/*
 * Relays device, client and configuration requests to the Sidexis server through `_sidexisClient`.
 * `UnRegisterDevice` looks the device up among registered devices and erases it only when it was
 * registered from this machine's client address. The other two methods pass server results
 * through, trimmed to client UIDs or read into `DriverOptions`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using AcquisitionServer.Core;
using AcquisitionServer.Core.HttpClientService;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Evvovik.Acquisition.Common.Configuration;
using Evvovik.Acquisition.Common.Controller.v1;
using Evvovik.Acquisition.Common.Logging;
using Evvovik.Acquisition.Common.Patient;
using Evvovik.Acquisition.Common.UniversalEndpoint;
using Evvovik.Acquisition.Common.UniversalEndpoint.StartJobData;
using Evvovik.Acquisition.Common.Utils;
using Evvovik.Acquisition.Localization.Keys;
using Evvovik.Acquisition.Localization.Messages;
using Evvovik.Acquisition.SidexisDriver.Api;
using Evvovik.Acquisition.SidexisDriver.Common;
using Evvovik.Acquisition.SidexisDriver.Common.Options;
using Evvovik.Api.AppServices.Latest.Types.Common;
using Evvovik.Api.AppServices.Latest.Types.Device;
using Evvovik.Api.AppServices.Latest.Types.Environment;


namespace Evvovik.Acquisition.SidexisDriver
{
    public partial class SidexisServerWrapper : ISidexisServerWrapper
    {
        public async Task UnRegisterDevice(string deviceUid)
        {
            try
            {
                var list = await _sidexisClient.GetRegisteredDevices();

                // An unknown UID leaves `device` null, so the method returns without erasing
                // anything or raising an error.
                var device = list.FirstOrDefault(d => d.DeviceUid == deviceUid);

                if (device != null)
                {
                    // The configured `ClientAddress` wins. Otherwise the local IP address is
                    // worked out from the server base URL and client port, so the comparison below
                    // matches how this client registered.
                    var clientAddress = _sidexisOptions.ClientAddress ?? Utils.GetLocalIpAddress(_sidexisOptions.SidexisServerBaseUrl, _sidexisOptions.ClientPort);
                    // Devices registered by another client are left untouched.
                    if (device.ClientAddress == clientAddress)
                    {
                        await _sidexisClient.EraseDevice(deviceUid);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(LogMessages.SidexisUnRegisterDevice, e);
                // The error is logged, then rethrown unchanged so callers still see the failure.
                throw;
            }
        }

        public async Task<List<string>> GetRegisteredClients()
        {
            var list = await _sidexisClient.GetRegisteredClients();

            // Only the client UIDs are returned, in the server's order.
            return list.Select(x => x.ClientUid).ToList();
        }

        public async Task<DriverOptions> FetchFormatConfigFromServer()
        {
           var result = await _sidexisClient.GetAsync("/api/v1/formatFieldsConfiguration");

            // A null deserialization result becomes a fresh `DriverOptions`, so callers never
            // receive null.
            return result.JsonFromStreamOrDefault<DriverOptions>() ?? new DriverOptions();
        }
    }
}
