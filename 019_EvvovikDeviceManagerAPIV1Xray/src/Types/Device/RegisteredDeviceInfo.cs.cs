using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Evvovik.DeviceManager.API.V1.Common.DeviceManagement;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.Device
{
    /// <summary>
    /// Device as known after registration, with URLs as Uri and change notification for Icon only.
    /// </summary>
    public class RegisteredDeviceInfo : IDeviceV2, INotifyPropertyChanged
    {
        private byte[] _icon;

        /// <summary>
        /// Unique identification string across all xray system.
        /// </summary>
        public string Uid { get; set; }

        /// <summary>
        /// Gets the device name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets the accepted types.
        /// </summary>
        public string[] AcceptedTakeTypes { get; set; }

        /// <summary>
        /// Gets the URL of the acquisition view of the device.
        /// </summary>
        public Uri AcquisitionViewUrl { get; set; }

        /// <summary>
        /// Gets a value indicating whether the device claims the whole space for the acquisition view.
        /// </summary>
        public bool UseWholeSpaceForAcquisitionView { get; set; }

        /// <summary>
        /// Gets the current device state.
        /// </summary>
        public DeviceState CurrentDeviceState { get; set; }

        /// <summary>
        /// Gets the URL of the device status view.
        /// </summary>
        public Uri DeviceStatusUrl { get; set; }

        /// <summary>
        /// Gets the URL of the settings view.
        /// </summary>
        public Uri SettingsViewUrl { get; set; }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        public byte[] Icon
        {
            get => _icon;
            set
            {
                // Compares references, not contents, so assigning a new array with the same bytes
                // still raises PropertyChanged.
                if (value == _icon) return;
                _icon = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the URL of the icon.
        /// </summary>
        public Uri IconUri { get; set; }

        /// <summary>
        /// Names of the machines the device is confined to.
        /// </summary>
        public string[] ExclusivelyBoundMachineNames { get; set; }


        /// <summary>
        /// Gets or sets the last update time.
        /// </summary>
        public DateTime LastUpdateTime { get; set; }

        /// <summary>
        /// Gets or sets the device's location at the facility.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets the device's scan modes.
        /// </summary>
        public ScanMode[] SupportedScanModes { get; set; }

        /// <summary>
        /// Backing store for DeviceType under the key "DeviceType". Replacing the list also
        /// replaces the device type.
        /// </summary>
        public List<UserDefinedInformation> UserDefinedInformations { get; set; } =
            new List<UserDefinedInformation>();

        public string DeviceType
        {
            // Null when no "DeviceType" entry exists.
            get => UserDefinedInformations.FirstOrDefault(i => i.Key == "DeviceType")?.Value;
            set
            {
                // Removes all prior "DeviceType" entries so at most one remains after a set. A
                // null value is stored as an entry, not removed.
                UserDefinedInformations.RemoveAll(i => i.Key == "DeviceType");
                UserDefinedInformations.Add(new UserDefinedInformation { Key = "DeviceType", Value = value });
            }
        }

        /// <summary>
        /// Gets the server thumbprint. Null if no thumbprint is available.
        /// </summary>
        public string ServerThumbprint { get; set; }

        /// <summary>
        /// Arrays and the list are printed through their default ToString, so element contents do
        /// not appear.
        /// </summary>
        public override string ToString()
        {
            return
                $"{nameof(Uid)}: {Uid}, {nameof(DisplayName)}: {DisplayName}, {nameof(ExclusivelyBoundMachineNames)}: " +
                $"{ExclusivelyBoundMachineNames}, {nameof(AcquisitionViewUrl)}: {AcquisitionViewUrl}, " +
                $"{nameof(SettingsViewUrl)}: {SettingsViewUrl}, {nameof(DeviceStatusUrl)}: {DeviceStatusUrl}, " +
                $"{nameof(LastUpdateTime)}: {LastUpdateTime}, {nameof(Location)}: {Location}, " +
                $"{nameof(UserDefinedInformations)}: {UserDefinedInformations}, {nameof(DeviceType)}: {DeviceType}";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The caller's member name fills propertyName, so calls from a property setter need no
        /// argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
