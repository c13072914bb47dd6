using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.Media
{
    /// <summary>
    /// One metadata entry of an image container: its kind and the serialized blob.
    /// </summary>
    [Serializable]
    public class GenericMetaData
    {
        [XmlElement(ElementName = "Key")]
        public MetaDataKind Key { get; set; }

        [XmlElement(ElementName = "Value")]
        public byte[] Value { get; set; }
    }
}
