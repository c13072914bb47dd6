/*
 * Registers a device with the package SDK client and works out host URL schemes.
 * RegisterClientAsync fetches the device's info and image by UID, combines them with a host value
 * and a default image built from that host, and sends one DeviceRegistrationInfo.
 * GetServerHostAsync reads a stored host back. The two private helpers turn a nullable "disable
 * HTTPS" flag into a scheme prefix or into a check on an existing host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Evvovik.Acquisition.Common.Configuration;
using Evvovik.Acquisition.Common.DataStorage;
using Evvovik.Acquisition.Common.Logging;
using Evvovik.Acquisition.Common.Options.Application;
using Evvovik.Acquisition.Common.Utils;
using Evvovik.Acquisition.Localization;
using Evvovik.Api.AppServices.Latest.Types.Device;
using Evvovik.Api.AppServices.Latest.Types.Media;
using Evvovik.Api.AppServices.Latest.Types.Patient;
using Evvovik.Api.AppServices.Licenses.Local;
using Evvovik.Api.AppServices.WebClasses;
using Evvovik.Shared.Logging;

namespace Evvovik.Acquisition.SidexisDriver
{
    public partial class SidexisServerWrapper : ISidexisServerWrapper
    {
        public async Task RegisterClientAsync(string deviceUid)
        {
            this._logger.Debug($"SidexisServerWrapper :: RegisterClientAsync -> {deviceUid}");
            try
            {
                // An empty or null UID returns at once, making no SDK calls.
                if (string.IsNullOrEmpty(deviceUid))
                {
                    return;
                }

                // This one value serves both as the registered Host and as the input for
                // DefaultImageBytes.
                string sessionId = this.getBaseUrl();
                var clientCertificate = this.createRandomImage(sessionId);

                var deviceInfo = await this._packageSdkClient.GetDeviceAsync(deviceUid);
                var deviceImageBytes = await this._packageSdkClient.deviceClient.GetDeviceImageAsync(deviceUid);

                var classicTakeTypes = deviceInfo.TakeTypeTable;
                this._logger.Debug($"SidexisServerWrapper :: RegisterClientAsync:createRandomImage-> {sessionId}");

                // If TakeTypeTable is not a List<ClassicTakeType>, the cast gives null and ToArray
                // throws, so no registration is sent.
                await this._packageSdkClient.RegisterDeviceAsync(new DeviceRegistrationInfo()
                {
                    TakeTypeTable = (classicTakeTypes as List<ClassicTakeType>)!.ToArray(),
                    Manufacturer = deviceInfo.Manufacturer.ToString(),
                    ModelName = deviceInfo.ModelName.ToString(),
                    ModelId = deviceInfo.ModelId.ToString(),
                    SerialNumber = deviceInfo.SerialNumber,
                    ApiProtocol = deviceInfo.ApiProtocol,
                    SiteUrl = deviceInfo.SiteUrl,
                    DefaultImageBytes = clientCertificate,
                    Host = sessionId,
                    ManualRegistration = false,
                    ImageType = deviceInfo.ImageType,
                    DeviceUid = deviceInfo.DeviceUid,
                    DeviceImageBytes = deviceImageBytes,
                    UiColor = deviceInfo.UiColor,
                    Licenses = deviceInfo.Licenses
                });
            }
            catch (Exception e)
            {
                // Every failure is logged and swallowed, so callers see the task complete normally
                // even when nothing was registered.
                this._logger.Error($"SidexisServerWrapper :: RegisterClientAsync:Error -> {e.Message}", e);
            }
        }

        public async Task<string> GetServerHostAsync(string deviceUid)
        {
            this._logger.Debug($"SidexisServerWrapper :: GetServerHostAsync -> {deviceUid}");
            // There is no try/catch here, so SDK exceptions reach the caller, unlike in
            // RegisterClientAsync.
            var getHost = await this._packageSdkClient.Device.GetAllDevicesAsync(deviceUid);
            return getHost.Host;
        }

        private string generateUriFormat(bool? disableHttps)
        {
            var baseUri = "";
            if (disableHttps != null && disableHttps == false)
            {
                baseUri = "https://";
            }
            else
            {
                baseUri = "http://";
            }

            return baseUri;
        }

        private bool checkHttpsCorrection(bool? disableHttps, string oldHost)
        {
            var httpsCorrection = false;
            if (disableHttps != true)
            {
                // compare if host is http
                if (oldHost.Contains("http://") && oldHost.Length > 0)
                {
                    httpsCorrection = true;
                }
            }

            return httpsCorrection;
        }
    }
}
