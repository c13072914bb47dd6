/*
 * Describes one calibration file by its file name, main type and sub type. It can be serialized to
 * XML, copied through a constructor and dumped as text.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class CalibData
    {
        public CalibData()
        {
            FileName = "";
            MainType = CALIB_MAIN_TYPE.CALIB_MAIN_TYPE_UNKNOWN;
            SubType = CALIB_SUB_TYPE.CALIB_TYPE_UNKNOWN;
        }

        public CalibData(CalibData calibData)
        {
            FileName = calibData.FileName;
            MainType = calibData.MainType;
            SubType = calibData.SubType;
        }

        [XmlElement(ElementName = "FileName")]
        public string FileName { get; set; }

        [XmlElement(ElementName = "MainType")]
        public CALIB_MAIN_TYPE MainType { get; set; }

        [XmlElement(ElementName = "SubType")]
        public CALIB_SUB_TYPE SubType { get; set; }

        public override string ToString()
        {
            // Produces three CRLF-terminated lines. The enum values print as their member names,
            // and there is no space after the SubType colon.
            return String.Format("FileName: {0}\r\nMaintype: {1}\r\nSubType:{2}\r\n",
                                 FileName, MainType, SubType);
        }
    } ;
}
