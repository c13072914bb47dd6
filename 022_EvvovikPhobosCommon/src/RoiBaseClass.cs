/*
 * Holds a region as four doubles for position and size, written to XML as four ordered elements.
 * Its Equals compares the values within a fixed tolerance.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Phobos.Common
{
    [Serializable]
    public class RoiBaseClass : IEquatable<RoiBaseClass>
    {
        #region -------------- PROPERTIES IN  XML--------------

        [XmlElement(ElementName = "XPosMM", Order = 1)]
        public double XPosMM { get; set; }
        
        [XmlElement(ElementName = "YPosMM", Order = 2)]
        public double YPosMM { get; set; }
        
        [XmlElement(ElementName = "WidthMM", Order = 3)]
        public double WidthMM { get; set; }
        
        [XmlElement(ElementName = "HeightMM", Order = 4)]
        public double HeightMM { get; set; }
        
        #endregion -------------- PROPERTIES IN  XML--------------

        #region -------------- CONSTRUCTOR --------------
        /// <summary>
        /// Needed by XmlSerializer; all four values start at 0.
        /// </summary>
        public RoiBaseClass()
        {
        }

        public RoiBaseClass(double xPosMM, double yPosMM, double widthMM, double heightMM)
        {
            XPosMM = xPosMM;
            YPosMM = yPosMM;
            WidthMM = widthMM;
            HeightMM = heightMM;
        }

        #endregion -------------- CONSTRUCTOR --------------

        /// <summary>
        /// Two regions are equal when each of the four values differs by less than 1e-7: 10.0 and
        /// 10.00000005 match, while 10.0 and 10.0000002 do not. other is dereferenced directly, so
        /// it must not be null.
        /// </summary>
        public bool Equals(RoiBaseClass other)
        {
            var precision = 0.0000001;
            return Math.Abs(XPosMM - other.XPosMM) < precision &&
                   Math.Abs(YPosMM - other.YPosMM) < precision &&
                   Math.Abs(WidthMM - other.WidthMM) < precision &&
                   Math.Abs(HeightMM - other.HeightMM) < precision;
        }
    }
}
