using System;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.API.V1.Xray.Storage;

namespace Evvovik.DeviceManager.API.V1.Xray.Settings
{
    /// <summary>
    /// Defines how the constancy interval is in recommended by default.
    /// These settings are used by the DeviceManager as a guidance to find out which sensor
    /// gets a higher priority during their next constancy test.
    ///
    /// The settings are readable (and maybe even writable) by each OWS component. Many components
    /// have the same list of sensors, while some have vastly different sensors for the same
    /// conceptual device type (for example: "Panorex" in Orthophos XG, OP 3D and OP 3D Pro)
    /// have theoretically different sensors.
    /// 
    /// For backwards compatibility reasons and a simplified read and write access, this dictionary
    /// is stored using the TypeIdenfier => "uSERVER.ConstancyIntervalSettings"
    /// 
    /// Calculating the next due date is simple:
    /// next_due_date = CalculateTypeKeyTimespan(IQualityCheckReportService.GetLastAcceptanceQC(detector, device).CreationDate)
    /// </summary>
    public class ConstancyIntervalSettings : ISettingsObject, IEquatable<ConstancyIntervalSettings>
    {
        /// <summary>
        /// Parameterless constructor needed by the settings serializer. The type keeps no interval
        /// state of its own.
        /// </summary>
        public ConstancyIntervalSettings()
        {
            
        }

        /// <summary>
        /// Whether this setting instance should be deserialized and offered to the upgrade procedure.
        /// </summary>
        /// <param name="settingsTypeIdentifier"></param>
        /// <returns></returns>
        public bool ShouldSerializeSettingsTypeIdentifier(string settingsTypeIdentifier)
        {
            // Exact, case-sensitive match against the one identifier this type is stored under.
            // Any other identifier returns false.
            if (settingsTypeIdentifier == "uSERVER.ConstancyIntervalSettings")
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// The SettingsTypeIdentifier of this settings type.
        /// Obsolete, but required due to compatibility reasons. Is always set to
        /// "uSERVER.ConstancyIntervalSettings".
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string SettingsTypeIdentifier => "uSERVER.ConstancyIntervalSettings";

        /// <summary>
        /// Always returns true, for any argument, null included.
        /// </summary>
        public bool Equals(ConstancyIntervalSettings other)
        {
            return true;
        }
    }
}
