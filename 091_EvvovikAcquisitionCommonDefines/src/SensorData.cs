/*
 * Describes one sensor for XML and binary serialization: identity, maker and in-house serial
 * numbers, firmware, hardware and software versions, a test date and counter, and three
 * suitability or state flags. SensorVersion and SensorDate are small value holders used inside it,
 * each with a field-by-field copy constructor. SensorData has a copy constructor of its own and a
 * ToString that writes a multi-line dump.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class SensorData
    {
        /// <summary>
        /// Public fields and not properties, but XmlSerializer still writes them under these
        /// element names.
        /// </summary>
        [XmlElement(ElementName = "HWSuitability")]
        public UInt32 HWSuitability;
        [XmlElement(ElementName = "FWSuitability")]
        public UInt32 FWSuitability;
        [XmlElement(ElementName = "FeatureTestState")]
        public UInt32 FeatureTestState;

        [XmlElement(ElementName = "ListIndex")]
        public Int32 ListIndex { get; set; }
        [XmlElement(ElementName = "CodeNumberEvvovik")]
        public string CodeNumberEvvovik { get; set; }
        [XmlElement(ElementName = "FWVersion")]
        public SensorVersion FWVersion { get; set; }
        [XmlElement(ElementName = "HWVersion")]
        public SensorVersion HWVersion { get; set; }
        [XmlElement(ElementName = "SWVersion")]
        public SensorVersion SWVersion { get; set; }
        [XmlElement(ElementName = "SensorID")]
        public IMG_SENSOR_ID SensorID { get; set; }
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
        [XmlElement(ElementName = "Manufacturer")]
        public string Manufacturer { get; set; }
        [XmlElement(ElementName = "SerialNumberManufacturer")]
        public string SerialNumberManufacturer { get; set; }
        [XmlElement(ElementName = "SerialNumberEvvovik")]
        public string SerialNumberEvvovik { get; set; }
        [XmlElement(ElementName = "TestDateManufacturer")]
        public string TestDateManufacturer { get; set; }
        [XmlElement(ElementName = "TestDateEvvovik")]
        public SensorDate TestSensorDateEvvovik { get; set; }
        [XmlElement(ElementName = "TestCounterEvvovik")]
        public int TestCounterEvvovik { get; set; }

        /// <summary>
        /// Creates the three versions and the test date so they are never null on a new instance.
        /// The strings stay null until set.
        /// </summary>
        public SensorData()
        {
            FWVersion = new SensorVersion();
            HWVersion = new SensorVersion();
            SWVersion = new SensorVersion();
            TestSensorDateEvvovik = new SensorDate();
        }

        /// <summary>
        /// Copies member by member, but the FWVersion, HWVersion, SWVersion and
        /// TestSensorDateEvvovik objects are assigned by reference. The copy and the source
        /// therefore share those instances, and a change made through one shows in the other. A
        /// null argument throws NullReferenceException.
        /// </summary>
        public SensorData(SensorData sensorData)
        {
            ListIndex = sensorData.ListIndex;
            SensorID = sensorData.SensorID;
            CodeNumberEvvovik = sensorData.CodeNumberEvvovik;
            FWVersion = sensorData.FWVersion;
            HWVersion = sensorData.HWVersion;
            SWVersion = sensorData.SWVersion;
            Manufacturer = sensorData.Manufacturer;
            Name = sensorData.Name;
            SerialNumberManufacturer = sensorData.SerialNumberManufacturer;
            SerialNumberEvvovik = sensorData.SerialNumberEvvovik;
            TestDateManufacturer = sensorData.TestDateManufacturer;
            TestSensorDateEvvovik = sensorData.TestSensorDateEvvovik;
            TestCounterEvvovik = sensorData.TestCounterEvvovik;
            HWSuitability = sensorData.HWSuitability;
            FWSuitability = sensorData.FWSuitability;
            FeatureTestState = sensorData.FeatureTestState;
        }

        /// <summary>
        /// Each placeholder takes one member in order, and null strings are printed as empty text.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return String.Format("Dump:               \r\n| ListIndex:                {0}\r\n| CodeNumberEvvovik:         {1}\r\n| FWVersion:                {2}\r\n| HWVersion:                {3}\r\n| SWVersion:                {4}\r\n| SensorID:                 {5}\r\n| Name:                     {6}\r\n| Manufacturer:             {7}\r\n| SerialNumberManufacturer: {8}\r\n| SerialNumberEvvovik:       {9}\r\n| TestDateEvvovik:           {10}\r\n| TestCounterEvvovik:        {11}\r\n| HWSuitability:            {12}\r\n| FWSuitability:            {13}\r\n| FeatureTestState:         {14}\r\n---------------------------------\r\n",
                    ListIndex, CodeNumberEvvovik, FWVersion, HWVersion, SWVersion, SensorID, Name, Manufacturer, SerialNumberManufacturer, SerialNumberEvvovik, TestSensorDateEvvovik, TestCounterEvvovik, HWSuitability, FWSuitability, FeatureTestState);
            }
            catch
            {
                // If formatting throws, the method returns the default object text, the full type
                // name.
                return base.ToString();
            }
        }
    }

    [Serializable]
    public class SensorVersion
    {
        [XmlElement(ElementName = "Version")]
        public UInt32 Version { get; set; }
        [XmlElement(ElementName = "Revision")]
        public UInt32 Revision { get; set; }
        [XmlElement(ElementName = "SubRevision")]
        public UInt32 SubRevision { get; set; }

        /// <summary>
        /// All parts start at 0.
        /// </summary>
        public SensorVersion()
        {
            
        }

        /// <summary>
        /// Copies all three numbers, so the new instance does not share state with the source.
        /// </summary>
        public SensorVersion(SensorVersion sensorVersion)
        {
            Version = sensorVersion.Version;
            Revision = sensorVersion.Revision;
            SubRevision = sensorVersion.SubRevision;
        }
    }
    [Serializable]
    public class SensorDate 
    {
        [XmlElement(ElementName = "Year")]
        public UInt32 Year { get; set; }
        [XmlElement(ElementName = "Month")]
        public UInt32 Month { get; set; }
        [XmlElement(ElementName = "Day")]
        public UInt32 Day { get; set; }

        public SensorDate()
        {

        }

        /// <summary>
        /// Copies year, month and day. No range checks are made, so a month of 0 or 13 is copied as
        /// it is.
        /// </summary>
        public SensorDate(SensorDate sensorDate)
        {
            Year = sensorDate.Year;
            Month = sensorDate.Month;
            Day = sensorDate.Day;
        }

    }
}
