/*
 * Stores a rectangular region of interest as position and size in millimetres, and can be
 * serialized by both the binary formatter and XmlSerializer.
 */
#pragma warning disable 1591 // mute missing api documentation warning
#pragma warning restore 1591

using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// ROI class to store position data of QC regions of interest (mm values)
    /// </summary>
    [Serializable]
    public class RoiBaseClass
    {

        /// <summary>
        /// XmlElement writes each field as a child element with the given name.
        /// </summary>
        [XmlElement(ElementName = "XPosMM")]
        public double XPosMM;

        [XmlElement(ElementName = "YPosMM")]
        public double YPosMM;

        [XmlElement(ElementName = "WidthMM")]
        public double WidthMM;

        [XmlElement(ElementName = "HeightMM")]
        public double HeightMM;

        /// <summary>
        /// XmlSerializer needs a parameterless constructor; every value stays 0.
        /// </summary>
        public RoiBaseClass()
        {

        }

        public RoiBaseClass(double xposMM, double yposMM, double widthMM, double heightMM)
        {
            this.XPosMM = xposMM;
            this.YPosMM = yposMM;
            this.WidthMM = widthMM;
            this.HeightMM = heightMM;
        }

        public override string ToString()
        {
            // Writes one "name: value" line per field, each ending in CRLF, with numbers in the
            // current culture.
            return string.Format("XPosMM: {0}\r\nYPosMM: {1}\r\nWidthMM: {2}\r\nHeightMM: {3}\r\n", XPosMM, YPosMM, WidthMM, HeightMM);
        }
    }
}
