/*
 * Holds an XML-serializable description of one calibration data set: its main and sub type plus
 * the IsFactory, IsPrgSpec and IsEnabled flags, with a copy constructor for duplicating it.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class CalibDataDescription
    {
        [XmlElement(ElementName = "MainType")]
        public CALIB_MAIN_TYPE MainType { get; set; }

        [XmlElement(ElementName = "SubType")]
        public CALIB_SUB_TYPE SubType { get; set; }

        [XmlElement(ElementName = "IsFactory")]
        public bool IsFactory { get; set; }

        [XmlElement(ElementName = "IsPrgSpec")]
        public bool IsPrgSpec { get; set; }

        [XmlElement(ElementName = "IsEnabled")]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Both types start at their unknown values, and the three flags keep the bool default of
        /// false.
        /// </summary>
        public CalibDataDescription()
        {
            MainType = CALIB_MAIN_TYPE.CALIB_MAIN_TYPE_UNKNOWN;
            SubType = CALIB_SUB_TYPE.CALIB_TYPE_UNKNOWN;
        }

        /// <summary>
        /// Copies each of the five members; a null source throws before anything is set.
        /// </summary>
        public CalibDataDescription(CalibDataDescription calibData)
        {
            MainType = calibData.MainType;
            SubType = calibData.SubType;
            IsFactory = calibData.IsFactory;
            IsPrgSpec = calibData.IsPrgSpec;
            IsEnabled = calibData.IsEnabled;
        }
    }
}
