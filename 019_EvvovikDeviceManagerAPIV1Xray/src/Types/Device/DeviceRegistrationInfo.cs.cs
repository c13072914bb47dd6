using System.Collections.Generic;
using System.Linq;
using Evvovik.DeviceManager.API.V1.Xray.Types.Media;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.Device
{
    /// <summary>
    /// Registration data a device supplies about itself. URLs are plain strings here, whereas
    /// RegisteredDeviceInfo holds them as Uri.
    /// </summary>
    public class DeviceRegistrationInfo
    {
        /// <summary>
        /// Unique identification string across all xray system.
        /// </summary>
        public string Uid { get; set; }

        /// <summary>
        /// Gets the device name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        public byte[] DeviceImage { get; set; }

        /// <summary>
        /// Gets the current device state.
        /// </summary>
        public DeviceState CurrentDeviceState { get; set; }

        /// <summary>
        /// Names of the machines the device is confined to.
        /// </summary>
        public string[] ExclusivelyBoundMachineNames { get; set; }

        /// <summary>
        /// Gets a value indicating the accepted types.
        /// </summary>
        public ClassicTakeType[] AcceptedTakeTypes { get; set; }

        /// <summary>
        /// Gets the URL of the acquisition view of the device.
        /// </summary>
        public string AcquisitionViewUrl { get; set; }

        /// <summary>
        /// Gets a value indicating whether the device claims the whole space for the acquisition view.
        /// </summary>
        public bool UseWholeSpaceForAcquisitionView { get; set; }

        /// <summary>
        /// Gets the URL of the settings view.
        /// </summary>
        public string SettingsViewUrl { get; set; }

        /// <summary>
        /// Gets the URL of the device status view.
        /// </summary>
        public string DeviceStatusUrl { get; set; }

        /// <summary>
        /// Location of the device at the facility.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Scan Mode of the device.
        /// </summary>
        public ScanMode[] SupportedScanModes { get; set; }

        /// <summary>
        /// Extra key/value pairs for the device. The DeviceType property stores its value here
        /// under the key "DeviceType", so replacing this list also replaces the device type.
        /// </summary>
        public List<UserDefinedInformation> UserDefinedInformations { get; set; } =
            new List<UserDefinedInformation>();

        public string DeviceType
        {
            // Returns null when no entry with the key "DeviceType" exists, or when the list holds
            // only entries with other keys.
            get => UserDefinedInformations.FirstOrDefault(i => i.Key == "DeviceType")?.Value;
            set
            {
                // Removes every existing "DeviceType" entry before adding, so the list holds at
                // most one such entry after a set, even if duplicates came in from
                // deserialization.
                UserDefinedInformations.RemoveAll(i => i.Key == "DeviceType");
                // A null value is still stored as an entry, so setting null leaves an entry whose
                // Value is null rather than removing the key.
                UserDefinedInformations.Add(new UserDefinedInformation { Key = "DeviceType", Value = value });
            }
        }

        /// <summary>
        /// Gets the server thumbprint. Null if no thumbprint is available.
        /// </summary>
        public string ServerThumbprint { get; set; }

        /// <summary>
        /// Gets the URL of the authentication view of the service.
        /// </summary>
        public string AuthenticationUrl { get; set; }
    }
}
