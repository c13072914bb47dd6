/*
 * Holds a rectangle of four integer bounds, which XML serialization writes under U and V element
 * names.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Tools.DPStitchingService.StitchingInfo
{
    [Serializable]
    public class RadiatedArea
    {
        /// <summary>
        /// XML tag names differ from the property names: Left and Right map to UStart and UEnd, and
        /// Top and Bottom map to VStart and VEnd.
        /// </summary>
        [XmlElement(ElementName = "UStart")]
        public int Left { get; set; }
        [XmlElement(ElementName = "UEnd")]
        public int Right { get; set; }
        [XmlElement(ElementName = "VStart")]
        public int Top { get; set; }
        [XmlElement(ElementName = "VEnd")]
        public int Bottom { get; set; }
    }
}
