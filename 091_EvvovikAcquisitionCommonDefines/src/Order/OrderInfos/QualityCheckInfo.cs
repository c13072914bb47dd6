/*
 * Serializable record of one quality check: its version, report and check ids, type, and the
 * result, report and image data as byte arrays or an image container.
 */
using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines.Media;

namespace Evvovik.Acquisition.Common.Defines.Order.OrderInfos
{
    [Serializable]
    public class QualityCheckInfo
    {
        [XmlElement(ElementName = "METADATA_KEY")]
        public static readonly string METADATA_KEY = "OPSL_QualityCheckInfo";

        /// <summary>
        /// New instances start at Version 2.0. XmlSerializer runs this constructor first, so a
        /// document without a Version element keeps 2.0.
        /// </summary>
        public QualityCheckInfo()
        {
            Version = 2.0;
        }

        [XmlElement(ElementName = "Version")]
        public double Version { get; set; }

        [XmlElement(ElementName = "MigratedFromVersion")]
        public double? MigratedFromVersion { get; set; }

        [XmlElement(ElementName = "ReportId")]
        public Guid ReportId { get; set; }

        [XmlElement(ElementName = "QualityCheckId")]
        public Guid QualityCheckId { get; set; }

        [XmlElement(ElementName = "QualityCheckType")]
        public QualityCheckType QualityCheckType { get; set; }

        /// <summary>
        /// XmlSerializer writes byte arrays as base64 text.
        /// </summary>
        [XmlElement(ElementName = "DataResult")]
        public byte[] DataResult { get; set; }

        [XmlElement(ElementName = "Report")]
        public byte[] Report { get; set; }

        [XmlElement(ElementName = "ImageContainer")]
        public ImageContainer ImageContainer { get; set; }

        [XmlElement(ElementName = "TiffImage")]
        public byte[] TiffImage { get; set; }
    }
}
