/*
 * Builds the metadata header written with a calibration file as an XML document whose root is
 * "calibration". The header holds the main and sub type with a sensor or device dependency, a
 * creation timestamp, the calibration file version, the running software version, the sensor ID
 * and optional sensor details. The parameterized constructors fill all of this when a file is
 * written. The parameterless ones, which XmlSerializer requires, leave members for deserialization
 * to fill. ComponentInfo separately holds a component's actual version and its list of target
 * versions.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    #region CALIBROTOCOL
    [XmlRoot(ElementName = "calibration")]
    public class XMLInfo
    {
        public XMLInfo(CALIB_MAIN_TYPE mainType, CALIB_SUB_TYPE subType, VendorDeviceID sensorID, string evvovikSN = "", string calibFileVersion = "1.0")
        {
            // The root version attribute is always "1.0", independent of calibFileVersion, which
            // goes into dpinfo/calibversion instead.
            Version = "1.0";

            CalibType = new CalibrationType(mainType, subType);
            CreationDate = GetDate();

            DPInfo = new DataProcessingInfo(calibFileVersion);

            SensorID = sensorID;
            // Sensor details are added only when a serial number is given. The default "" leaves
            // DevInfo null, while null passes this check and creates sensor info with a null
            // serial number.
            if (evvovikSN != String.Empty)
            {
                DevInfo = new DeviceInfo();
                DevInfo.Sensor = new SensorInfo(sensorID, evvovikSN);
            }
        }
        public XMLInfo()
        {
            // Only the sensor ID is set; type, date, dpinfo, version and device info stay null.
            SensorID = VendorDeviceID.UNKNOWN;
        }

        public class CalibrationType
        {
            public enum EDependency
            {
                UNKNOWN,
                SENSOR,
                DEVICE
            }

            public CalibrationType(CALIB_MAIN_TYPE mainType, CALIB_SUB_TYPE subType)
            {
                MainType = mainType;
                SubType = subType;
                // The seven listed sub types depend on the sensor. Every other sub type, including
                // CALIB_TYPE_UNKNOWN, is classed as device-dependent.
                if ((subType == CALIB_SUB_TYPE.CEPHO ||
                     subType == CALIB_SUB_TYPE.PAN ||
                     subType == CALIB_SUB_TYPE.SENSOR1 ||
                     subType == CALIB_SUB_TYPE.SENSOR2 ||
                     subType == CALIB_SUB_TYPE.SENSOR3 ||
                     subType == CALIB_SUB_TYPE.SENSOR4 ||
                     subType == CALIB_SUB_TYPE.FACTORY))
                {
                    Dependency = EDependency.SENSOR;
                }
                else
                {
                    Dependency = EDependency.DEVICE;
                }
            }

            public CalibrationType()
            {
                // Dependency is not set, so it keeps its zero value, UNKNOWN, the first enum
                // member.
                MainType = CALIB_MAIN_TYPE.CALIB_MAIN_TYPE_UNKNOWN;
                SubType = CALIB_SUB_TYPE.CALIB_TYPE_UNKNOWN;
            }

            [XmlElement("maintype")]
            public CALIB_MAIN_TYPE MainType { get; set; }

            [XmlElement("subtype")]
            public CALIB_SUB_TYPE SubType { get; set; }

            [XmlElement("dependency")]
            public EDependency Dependency { get; set; }
        }

        [XmlElement("type")]
        public CalibrationType CalibType { get; set; }

        [XmlElement("date")]
        public string CreationDate { get; set; }

        public class DataProcessingInfo
        {
            public DataProcessingInfo(string calibFileVersion)
            {
                // The software version comes from the assembly that contains this class, so it
                // reports this library's version, not that of the calling application.
                CalibFileVersion = calibFileVersion;
                // read assembly version information :
                SoftwareVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            /// <summary>
            /// Leaves both versions null for deserialization to fill.
            /// </summary>
            public DataProcessingInfo()
            {
            }

            [XmlElement("calibversion")]
            public string CalibFileVersion { get; set; }

            [XmlElement("softwareversion")]
            public string SoftwareVersion { get; set; }
        }

        [XmlElement("dpinfo")]
        public DataProcessingInfo DPInfo { get; set; }

        [XmlElement("sensorid")]
        public VendorDeviceID SensorID { get; set; }

        /// <summary>
        /// Written as an attribute of the calibration root element instead of as a child element.
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("deviceinfo")]
        public DeviceInfo DevInfo { get; set; }

        public class DeviceInfo
        {
            public DeviceInfo()
            {
            }

            [XmlElement("sensor")]
            public SensorInfo Sensor { get; set; }
        }

        public class SensorInfo
        {
            public SensorInfo(VendorDeviceID vendordeviceID, string siSN)
            {
                EvvovikSerialNumber = siSN;
                // Maps known sensor IDs to fixed vendor and device strings. Any other ID,
                // including UNKNOWN, leaves both null, and VendorSerialNumber is never set by this
                // constructor.
                switch (vendordeviceID)
                {
                    case VendorDeviceID.AJAT_XS150:
                        Vendor = "Ajat";
                        Device = "XS-150";
                        break;
                    case VendorDeviceID.HAMAMATSU_11700DK:
                        Vendor = "Hamamatsu";
                        Device = "C11700DK-44";
                        break;
                    case VendorDeviceID.HAMAMATSU_14402DK:
                        Vendor = "Hamamatsu";
                        Device = "C14402DK-44";
                        break;
                    case VendorDeviceID.HAMAMATSU_14400DK:
                        Vendor = "Hamamatsu";
                        Device = "C14400DK-44";
                        break;
                    case VendorDeviceID.EVVOVIK_SPCS:
                        Vendor = "ExampleVendor";
                        Device = "SPCS";
                        break;
                    case VendorDeviceID.HPCS_PAN:
                        Vendor = "Generic";
                        Device = "Generic";
                        break;
                }
            }

            public SensorInfo()
            {
            }

            [XmlElement("vendor")]
            public string Vendor { get; set; }

            [XmlElement("device")]
            public string Device { get; set; }

            /// <summary>
            /// The XML element name, not the property name, defines the file format, so renaming
            /// this property keeps existing files readable.
            /// </summary>
            [XmlElement("sironaserialnumber")]
            public string EvvovikSerialNumber { get; set; }

            [XmlElement("vendorserialnumber")]
            public string VendorSerialNumber { get; set; }
        }

        private string GetDate()
        {
            // Uses local time from DateTime.Now, formatted as an eight-digit date, a dash and a
            // six-digit 24-hour time. It is kept as a string, so the file stores exactly this
            // text.
            return string.Format("{0:yyyyMMdd-HHmmss}", DateTime.Now);
        }
    }

    [Serializable]
    public class ComponentInfo
    {
        public ComponentInfo()
        {
            // The list starts empty, so GetVersion and ToString work on a new instance.
            TargetVersionList = new List<TargetVersion>();
        }

        [XmlElement(ElementName = "ComponentName")]
        public string ComponentName { get; set; }

        [XmlElement(ElementName = "ActualVersion")]
        public string ActualVersion { get; set; }

        /// <summary>
        /// A public field; XmlSerializer writes public fields as well as properties.
        /// </summary>
        [XmlElement(ElementName = "ComponentIndex")]
        public int ComponentIndex;

        /// <summary>
        /// XmlElement on a list writes each target as a repeated TargetVersion element with no
        /// wrapper element.
        /// </summary>
        [XmlElement(ElementName = "TargetVersion")]
        public List<TargetVersion> TargetVersionList;

        public override string ToString()
        {
            string targetVersions = string.Empty;
            // Each target goes on its own "- " line; a null or empty list leaves that section
            // blank.
            if (TargetVersionList != null &&
                TargetVersionList.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (TargetVersion target in TargetVersionList)
                {
                    sb.AppendLine(String.Format("- {0}", target));
                }
                targetVersions = sb.ToString();
            }

            return String.Format(
                "Dump ComponentInfo: \r\nComponentIndex:     {0}\r\nComponentName:      {1}\r\nActualVersion:      {2}\r\nTargetVersionList:  {3}\r\n",
                ComponentIndex, ComponentName, ActualVersion, targetVersions);
        }

        /// <summary>
        /// A linear search that returns the first target whose VersionIndex matches, or null if
        /// none matches. The list must not have been set to null.
        /// </summary>
        public TargetVersion GetVersion(int versionIndex)
        {
            foreach (TargetVersion version in TargetVersionList)
            {
                if (version.VersionIndex == versionIndex)
                {
                    return version;
                }
            }
            return null;
        }
    }
    #endregion
}
