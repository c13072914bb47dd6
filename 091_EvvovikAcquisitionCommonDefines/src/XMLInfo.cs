/*
 * Builds the header of a calibration XML file, written under a calibration root element with a
 * version attribute. The main constructor fills in the calibration type with its derived
 * dependency, a local timestamp, data-processing info with this assembly's version, and the sensor
 * id. When a serial number is given, it also adds a device info block whose sensor entry names the
 * vendor and device for that sensor id. Nested classes hold each element, and each has a
 * parameterless constructor so XmlSerializer can recreate it when reading.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [XmlRoot("calibration")]
    public class XMLInfo
    {        
        /// <summary>
        /// An empty evvovikSN skips the device info block, so DevInfo stays null and no deviceinfo
        /// element is written.
        /// </summary>
        public XMLInfo(CALIB_MAIN_TYPE mainType, CALIB_SUB_TYPE subType, VendorDeviceID sensorID, string evvovikSN = "", string calibFileVersion = "1.0")
        {
            // The root version attribute is fixed at 1.0, separate from calibFileVersion, which
            // goes into dpinfo.
            Version = "1.0";

            CalibType = new CalibrationType(mainType, subType);
            CreationDate = GetDate();
            DPInfo = new DataProcessingInfo(calibFileVersion);

            SensorID = sensorID;

            // A null serial also differs from String.Empty, so it still creates the block, with a
            // null serial number.
            if (evvovikSN != String.Empty)
            {
                DevInfo = new DeviceInfo();
                DevInfo.Sensor = new SensorInfo(sensorID, evvovikSN);
            }            
        }

        /// <summary>
        /// Leaves type, date, dpinfo, deviceinfo and version null, so XmlSerializer omits those
        /// elements and the attribute unless they are set.
        /// </summary>
        public XMLInfo()
        {
            SensorID = VendorDeviceID.UNKNOWN;
        }

        [XmlElement("type")]
        public CalibrationType CalibType { get; set; }

        [XmlElement("date")]
        public string CreationDate { get; set; }
                
        [XmlElement("dpinfo")]
        public DataProcessingInfo DPInfo { get; set; }

        [XmlElement("sensorid")]
        public VendorDeviceID SensorID { get; set; }


        [XmlElement("deviceinfo")]
        public DeviceInfo DevInfo { get; set; }

        [XmlAttribute("version")]
        public string Version { get; set; }


        /// <summary>
        /// Uses the local clock, formatted as an eight-digit year-month-day, a dash and a six-digit
        /// 24-hour time.
        /// </summary>
        private string GetDate()
        {
            return String.Format("{0:yyyyMMdd-HHmmss}", DateTime.Now);            
        }
        

        public class CalibrationType
        {
            public enum EDependency
            {
                UNKNOWN = 0,
                SENSOR,             //Is platform independend, but is bound to dedicated sensor hw. Sensor can be used on all platforms
                DEVICE              //Platform stuff..is bound to dedicated device
            }
            /// <summary>
            /// Dependency is chosen by sub type: values numerically from SHADING_FIRST through
            /// DARKCURRENT inclusive, and FACTORY, give SENSOR, and every other sub type gives
            /// DEVICE. The range check compares underlying integer values, so it depends on the
            /// declaration order of CALIB_SUB_TYPE; for example, DARKCURRENT is the inclusive upper
            /// bound and maps to SENSOR.
            /// </summary>
            public CalibrationType(CALIB_MAIN_TYPE mainType, CALIB_SUB_TYPE subType)
            {
                MainType = mainType;
                SubType = subType;                
                
                // Define dependency
                if (
                    ((int)subType >= (int)CALIB_SUB_TYPE.SHADING_FIRST
                    &&
                    (int)subType <= (int)CALIB_SUB_TYPE.DARKCURRENT)
                  )
                {
                    Dependency = EDependency.SENSOR;
                }
                else if (subType == CALIB_SUB_TYPE.FACTORY)
                {
                    Dependency = EDependency.SENSOR;
                }
                else
                {
                    Dependency = EDependency.DEVICE;
                }
            }


            /// <summary>
            /// Dependency is not set here and keeps its default, UNKNOWN (0).
            /// </summary>
            public CalibrationType()
            {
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

        public class DataProcessingInfo
        {
            public DataProcessingInfo(string calibFileVersion)
            {
                CalibFileVersion = calibFileVersion;
                // Records the version of the assembly that contains this code, not that of the
                // calling program.
                SoftwareVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }

            public DataProcessingInfo()
            {                
            }

            [XmlElement("calibversion")]
            public string CalibFileVersion { get; set; }
            [XmlElement("softwareversion")]
            public string SoftwareVersion { get; set; }
        }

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
            /// <summary>
            /// Maps the sensor id to vendor and device text. An id not named in the switch leaves
            /// both null, and XmlSerializer then omits those elements. VendorSerialNumber is never
            /// set here.
            /// </summary>
            public SensorInfo(VendorDeviceID vendordeviceID, string siSN)
            {
                EvvovikSerialNumber = siSN;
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
                        Vendor = "LorsaTra";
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
            [XmlElement("sironaserialnumber")]
            public string EvvovikSerialNumber { get; set; }
            [XmlElement("vendorserialnumber")]
            public string VendorSerialNumber { get; set; }
            
        }
    }
}
