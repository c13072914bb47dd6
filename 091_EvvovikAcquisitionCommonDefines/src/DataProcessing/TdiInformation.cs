/*
 * TDI output settings serialized under TdiOutput; as a struct, a new instance has zero enum values
 * and a null BaseName.
 */
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    public struct TdiInformation
    {
        [XmlElement(ElementName = "OmegaMode")]
        public OmegaMode OmegaMode { get; set; }

        [XmlElement(ElementName = "BaseName")]
        public string BaseName;

        [XmlElement(ElementName = "CreateDICOM")]
        public DicomMode CreateDICOM { get; set; }
    }
}
