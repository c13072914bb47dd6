using System;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.API.V1.Xray.Storage;

namespace Evvovik.DeviceManager.API.V1.Xray.Settings
{
    /// <summary>
    /// Enables read/write access to the configured Sidexis connection. 
    /// The SidexisSettings object is serialized and stored using the IGlobalConfigurationService.
    /// </summary>
    public class SidexisSettings : ISettingsObject, IEquatable<SidexisSettings>
    {
        
        /// <summary>
        /// A fresh identifier is generated for every new instance. A deserialized instance takes
        /// the stored value instead, if one is present.
        /// </summary>
        public string UniqueInstanceIdentifier { get; set; } = $"DeviceManager-{Guid.NewGuid()}";

        public SidexisSettings()
        {
            SidexisServerIp = string.Empty;
            SidexisServerPort = 0;
            
            // Enable polling by default
            EnablePolling = true;
        }

        /// <summary>
        /// Enables the polling of new data from Sidexis. Default: True
        /// </summary>
        public bool EnablePolling { get; set; } 
        
        /// <summary>
        /// Defines the IP or Hostname of the Sidexis server. Default: empty (localhost is used)
        /// </summary>
        public string SidexisServerIp { get; set; }

        /// <summary>
        /// Defines the Port of the manager host on the Sidexis server. Default: 0 (8080 is used)
        /// </summary>
        public int SidexisServerPort { get; set; }

        /// <summary>
        /// OBSOLETE: Obsolete because the DeviceManager is using the Sidexis Quality Assurance plugin 
        /// instead of the simulator provided by the DeviceManager directly.
        /// </summary>
        [Obsolete]
        public bool SimulationMode { get; set; }

        /// <summary>
        /// Gets the type identifier of the settings. Required by the ISettingsObject interface.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string SettingsTypeIdentifier => "SidexisConnection";

        /// <summary>
        /// Only the IP is checked. A configured port with an empty IP still counts as empty.
        /// </summary>
        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(SidexisServerIp);
        }
        
        public override string ToString()
        {
            return $"{SettingsTypeIdentifier} | {SidexisServerIp} | {SidexisServerPort}";
        }
        
        public bool Equals(SidexisSettings other)
        {
            // Compares address and port only. EnablePolling and UniqueInstanceIdentifier do not
            // affect equality.
            return other != null && string.Equals(SidexisServerIp, other.SidexisServerIp) && Equals(SidexisServerPort, other.SidexisServerPort);
        }

        public string GetBaseUrl()
        {
            var ip = "localhost";
            var port = 8080;
            
            if (!string.IsNullOrEmpty(SidexisServerIp))
            {
                ip = SidexisServerIp;
            }

            if (SidexisServerPort != 0)
            {
                port = SidexisServerPort;
            }

            // The scheme is always https and the path suffix is constant. Only host and port vary.
            return $"https://{ip}:{port}/evvovik/gbe/817bb19c-95cb-40f3-9501-b7baa1d35cc5";
        }
    }
}
