/*
 * Struct naming one volume slice by number and orientation; both fields serialize as XML elements
 * named after the fields.
 */
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines.Media;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    public struct SliceDefinition
    {
        [XmlElement(ElementName = "SliceNumber")]
        public int SliceNumber;
        [XmlElement(ElementName = "SliceOrientation")]
        public VolumeSliceOrientation SliceOrientation;
    }
}
