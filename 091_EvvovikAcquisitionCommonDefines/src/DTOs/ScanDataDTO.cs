/*
 * Serializable scan record whose constructor sets Version to 2.0. Each property maps to an XML
 * element of the same name, and XmlSerializer writes the byte-array fields as base64 text.
 * ToString yields the ScanDataID. Unlike the FFP DTOs, NAMESPACE here has no prefix.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DTOs
{
	[Serializable]
	public class ScanDataDTO
	{
        public ScanDataDTO()
        {
            Version = 2.0;
        }

        [XmlElement(ElementName = "Version")]
        public double Version { get; set; }

        [XmlElement(ElementName = "MigratedFromVersion")]
        public double? MigratedFromVersion { get; set; }

		[XmlElement(ElementName = "AcquisitionServerVersion")]
		public string AcquisitionServerVersion { get; set; }

        [XmlElement(ElementName = "ScanDataID")]
        public Guid ScanDataID { get; set; }

        [XmlElement(ElementName = "Trackgen")]
        public byte[] Trackgen { get; set; }

        [XmlElement(ElementName = "SensorParameters")]
        public byte[] SensorParameters { get; set; }

        /// <summary>
        /// Set by whoever fills the record. Nothing here checks it against Trackgen or
        /// SensorParameters.
        /// </summary>
        [XmlElement(ElementName = "IsRecoDataComplete")]
        public bool IsRecoDataComplete { get; set; }

        /// <summary>
        /// Floats with no range check. They are 0 when absent from the XML.
        /// </summary>
        [XmlElement(ElementName = "DoseAreaProduct")]
        public float DoseAreaProduct { get; set; }

        [XmlElement(ElementName = "VoltageKV")]
        public float VoltageKV { get; set; }

        [XmlElement(ElementName = "ElectricCurrentMA")]
        public float ElectricCurrentMA { get; set; }

		public override string ToString()
		{
			return ScanDataID.ToString();
		}

		public static readonly string NAMESPACE = "ScanDataDTO";

		public static readonly string METADATA_KEY = "Evvovik.Acquisition.Common.DTOs.ScanDataDTO";
    }
}
