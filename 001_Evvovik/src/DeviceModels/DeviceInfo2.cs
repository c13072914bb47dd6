/*
 * Holds one device's identity, display name, type, online and enabled flags, capability records,
 * label and location. The constructor sets every value, and afterwards only the label and Location
 * can change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Api.Models;

namespace DeviceModels
{
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    public sealed class DeviceInfo2
    {
        private Guid deviceId;
        private string displayName;
        private IEnumerable<DeviceRecord> capabilities;
        private bool isOnline;
        private bool isEnabled;
        private string label;

        public DeviceInfo2(Guid deviceId, string displayName, string deviceType, bool isOnline, bool isEnabled,
            IEnumerable<DeviceRecord> capabilities, string label, string location)
        {
            this.deviceId = deviceId;
            this.displayName = displayName;
            DeviceType = deviceType;
            this.isOnline = isOnline;
            this.isEnabled = isEnabled;
            this.capabilities = capabilities;
            this.label = label;
            Location = location;
        }

        public Guid GetDeviceId() => deviceId;
        public string GetDisplayName() => displayName;
        /// <summary>
        /// The private setter is assigned only in the constructor, so DeviceType stays fixed for
        /// the object's life.
        /// </summary>
        public string DeviceType { get; private set; }
        public IEnumerable<DeviceRecord> GetCapabilities() => capabilities;
        public bool GetIsOnline() => isOnline;
        public bool GetIsEnabled() => isEnabled;
        public string GetLabel() => label;
        public void SetLabel(string value) => label = value;
        public string Location { get; set; }
    }
}
