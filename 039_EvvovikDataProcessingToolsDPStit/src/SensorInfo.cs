/*
 * Describes a sensor for XML serialization as a pixel count and a pixel size. Each is split into a
 * U axis, mapped to Width, and a V axis, mapped to Height.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Tools.DPStitchingService.StitchingInfo
{
    [Serializable]
    public class SensorInfo
    {
        [XmlElement(ElementName = "SensorSize")]
        public SensorSize Size { get; set; } = new SensorSize();
        [XmlElement(ElementName = "SensorPixelSize")]
        public SensorPixelSize PixelSize { get; set; } = new SensorPixelSize();
    }

    [Serializable]
    public class SensorPixelSize
    {
        [XmlElement(ElementName = "PixelSizeU")]
        public float Width { get; set; }
        [XmlElement(ElementName = "PixelSizeV")]
        public float Height { get; set; }
    }

    [Serializable]
    public class SensorSize
    {
        [XmlElement(ElementName = "NumPixelU")]
        public int Width { get; set; }
        [XmlElement(ElementName = "NumPixelV")]
        public int Height { get; set; }
    }
}
