/*
 * Struct pairing a projection index with its frame type, serialized as Index and FrameType XML
 * elements.
 */
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    public struct ProjectionInformation
    {
        [XmlElement(ElementName = "Index")]
        public int Index;
        [XmlElement(ElementName = "FrameType")]
        public FrameType FrameType;
    }
}
