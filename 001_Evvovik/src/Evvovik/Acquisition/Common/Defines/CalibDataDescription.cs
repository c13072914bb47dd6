/*
 * Mirrors one entry of the XML description of available calibration files: the main and sub type
 * plus the IsFactory, IsPrgSpec and IsEnabled flags. The copy constructor copies all five values.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Same parameters as in the XML file that describes available files CLASS CalibDataDescription -----------------
    /// </summary>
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

        public CalibDataDescription()
        {
            MainType = CALIB_MAIN_TYPE.CALIB_MAIN_TYPE_UNKNOWN;
            // Only the two types are set here. IsFactory, IsPrgSpec and IsEnabled keep their
            // default, so a new description starts with all three false and is not enabled until a
            // caller or deserialization sets IsEnabled.
            SubType = CALIB_SUB_TYPE.CALIB_TYPE_UNKNOWN;
        }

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
