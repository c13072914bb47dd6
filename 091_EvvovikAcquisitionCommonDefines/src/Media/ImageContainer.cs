using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.Media
{
    /// <summary>
    /// Pixel data of one image together with its metadata entries.
    /// </summary>
    [Serializable]
    public class ImageContainer
    {
        public ImageContainer()
        {
            // Starts with an empty list so callers and serialisation find a list.
            MetaData = new List<GenericMetaData>();
        }

        [XmlElement(ElementName = "PixelData")]
        public byte[] PixelData { get; set; }

        [XmlElement(ElementName = "MetaData")]
        public List<GenericMetaData> MetaData { get; set; }

        public void AddMetaData(GenericMetaData metaData)
        {
            // MetaData can be set to null through its public setter, so it is recreated here.
            if (MetaData == null)
            {
                MetaData = new List<GenericMetaData>();
            }
            MetaData.Add(metaData);
        }
    }
}
