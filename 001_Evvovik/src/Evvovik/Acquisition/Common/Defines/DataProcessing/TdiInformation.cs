/*
 * Describes one entry of the TdiOutput list: an omega mode, a DICOM mode and a base name, each
 * written as an XML element.
 */
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    public struct TdiInformation
    {
        [XmlElement(ElementName = "OmegaMode")]
        public OmegaMode OmegaMode { get; set; }

        [XmlElement(ElementName = "CreateDICOM")]
        public DicomMode CreateDICOM { get; set; }

        [XmlElement(ElementName = "BaseName")]
        public string BaseName;
    }
}
