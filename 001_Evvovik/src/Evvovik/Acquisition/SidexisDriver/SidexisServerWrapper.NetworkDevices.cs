/*
 * Registers a network-attached device with the app services client by turning its
 * NetworkDeviceInfo into a DeviceRegistrationInfo. An image is read from a resource embedded in
 * the executing assembly, chosen by device type. The main, status and control URLs are built from
 * the device's host and port, with a scheme that depends on whether HTTPS is disabled in the
 * shared settings. Certificate data is attached only when HTTPS is on, and the finished record is
 * sent last.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Evvovik.Acquisition.AcquisitionServer.Core;
using Evvovik.Acquisition.AcquisitionServer.Core.Extensions;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Extensions;
using Evvovik.Acquisition.Common.Utils;
using Evvovik.Api.AppServices.Latest.Types.Device;
using Evvovik.Api.AppServices.Latest.Types.Media;

namespace Evvovik.Acquisition.SidexisDriver
{
    public partial class SidexisServerWrapper : ISidexisServerWrapper
    {
        /// <summary>
        /// Reads the device's Caps, DeviceType, Network, Applications and Uid, and may overwrite
        /// device.Applications. The image load is awaited before registration begins.
        /// </summary>
        private async Task AddNetworkDevice(NetworkDeviceInfo device)
        {
            var assembly = Assembly.GetExecutingAssembly();

            string imageName;
            // When Caps is null, the appearance switch is skipped entirely.
            if (device.Caps != null)
            {
                switch (device.Caps.AppearanceDescription)
                {
                    case DEVICE_APPEARANCE_DESCRIPTION.VariantA:
                    case DEVICE_APPEARANCE_DESCRIPTION.VariantAAlternative:
                        imageName = device.DeviceType.ToString() + "";
                        break;
                    case DEVICE_APPEARANCE_DESCRIPTION.VariantB:
                    case DEVICE_APPEARANCE_DESCRIPTION.VariantBAlternative:
                        imageName = device.DeviceType.ToString() + "";
                        break;
                    default:
                        imageName = device.DeviceType.ToString() + "";
                        break;
                }
            }
            else
            {
                imageName = device.DeviceType.ToString() + "";
            }

            byte[] image;
            using (var imageStream = new MemoryStream())
            {
                // The resource is copied whole into a memory stream so that the byte array
                // outlives both streams once they are disposed.
                using (var resourceStream = assembly.GetManifestResourceStream(string.Concat("", imageName, "")))
                {
                    await resourceStream.CopyToAsync(imageStream);
                    image = imageStream.ToArray();
                }
            }

            // appendUid decides whether the device Uid is added to Url and StatusUrl; ControlUrl
            // never gets it.
            var appendUid = _sidexisOptions.GetAppendDeviceUidOption();
            var httpsEnabled = !_commonAppSettings.IsHttpsDisabled();
            var scheme = httpsEnabled ? "" : "";
            // Port is boxed to object so that string.Format receives it as a format argument.
            var baseUrl = string.Format("", scheme, device.Network.Host, (object)device.Network.Port);

            var url = appendUid ? string.Concat(baseUrl, "", device.Uid) : baseUrl;

            var statusUrl = baseUrl + "";
            statusUrl = appendUid ? string.Concat(statusUrl, "", device.Uid) : statusUrl;

            var controlUrl = baseUrl + "";

            // A null or empty Applications is replaced with a one-element array; this assignment
            // changes the caller's device object as well.
            if (device.Applications == null || device.Applications.Length == 0)
            {
                device.Applications = new[] {""};
            }

            // This one flag controls both the name suffix and whether MediaSupport is filled.
            var hasTechnologies = device.Caps?.Technologies != null;

            var info = new DeviceRegistrationInfo();
            info.Manufacturer = device.Manufacturer;
            info.Name = hasTechnologies ? device.Name : device.Name + "";
            info.State = true;
            info.DeviceState = DeviceState.available;
            info.Url = url;
            info.StatusUrl = statusUrl;
            info.ControlUrl = controlUrl;
            info.Image = image;
            info.ScanModes = new[] {ScanMode.Oem, ScanMode.Standard};
            info.Version = device.Version;
            info.Applications = device.Applications;
            info.IsVirtual = false;
            info.Uid = device.Uid;
            info.DeviceType = device.DeviceType.ToString();
            info.Host = device.Network.Host;
            info.MacAddress = device.Network.MacAddress;
            info.Port = device.Network.Port;
            info.ControlPort = device.Network.ControlPort;

            // The thumbprint is fetched first because GetCertificate needs it.
            if (httpsEnabled)
            {
                var thumbprint = GetCertificateThumbprint();
                var certificate = GetCertificate(thumbprint);
                info.CertificateThumbprint = thumbprint;
                info.Certificate = certificate;
                info.EnableHttps();
            }

            if (hasTechnologies)
            {
                info.MediaSupport = device.GetSupportedTakeTypes().ToArray();
            }
            else
            {
                // Without technologies, MediaSupport is set to an empty array rather than left
                // null.
                info.MediaSupport = new ClassicTakeType[0];
            }

            // Registration is sent only after every field, including the HTTPS data, has been set.
            await AppServicesClient.AddDevice(info);
        }
    }
}
