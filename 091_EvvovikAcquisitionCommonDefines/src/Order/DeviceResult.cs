/*
 * Pairs a result byte array, held in a public field and written as base64, with a string naming
 * its type.
 */
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.Order
{
    [System.Serializable()]
    public class DeviceResult
    {
        [XmlElement(ElementName = "Result")]
        public byte[] Result;

        [XmlElement(ElementName = "ResultType")]
        public string ResultType { get; set; }
    }
}
