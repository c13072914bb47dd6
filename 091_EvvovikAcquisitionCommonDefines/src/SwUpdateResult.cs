/*
 * Carries the outcome of a software update as a DataResult. It holds a result code, device state
 * and progress texts, the name and content of a protocol file, and a list of SwUpdateVersionInfo
 * entries. OrderResultType returns a fixed string. ToString renders the list as "- item" lines
 * inside a labeled dump.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class SwUpdateResult : DataResult
    {
        /// <summary>
        /// With XmlElement on a list, XmlSerializer writes each item as its own SwUpdateVersionInfo
        /// element directly inside the parent, with no wrapping element.
        /// </summary>
        [XmlElement(ElementName = "SwUpdateVersionInfo")]
        public List<SwUpdateVersionInfo> SwUpdateVersionInfoList;
        /// <summary>
        /// The element name SwUpdateResult differs from the property name.
        /// </summary>
        [XmlElement(ElementName = "SwUpdateResult")]
        public SWUPDATE_RESULT_CODE SwUpdateResultCode { get; set; }
        [XmlElement(ElementName = "DeviceResult")]
        public string DeviceResult { get; set; }
        [XmlElement(ElementName = "DeviceSwUpdateState")]
        public string DeviceSwUpdateState { get; set; }
        [XmlElement(ElementName = "DeviceId")]
        public string DeviceId { get; set; }
        [XmlElement(ElementName = "DeviceProgressCurrent")]
        public int DeviceProgressCurrent { get; set; }
        [XmlElement(ElementName = "DeviceProgressTotal")]
        public int DeviceProgressTotal { get; set; }

        [XmlElement(ElementName = "ProtocolFilename")]
        public string ProtocolFileName { get; set; }
        [XmlElement(ElementName = "ProtocolFileData")]
        public string ProtocolFileData { get; set; }


        /// <summary>
        /// Always returns the same constant, whatever the state of the instance.
        /// </summary>
        public override string OrderResultType
        {
            get { return "SwUpdateResult"; }
        }

        /// <summary>
        /// The result code starts as FAILED, so a result that is never updated reports failure. The
        /// strings start empty rather than null.
        /// </summary>
        public SwUpdateResult()
        {
            SwUpdateVersionInfoList = new List<SwUpdateVersionInfo>();
            SwUpdateResultCode = SWUPDATE_RESULT_CODE.FAILED;
            DeviceResult = "";
            DeviceSwUpdateState = "";
            DeviceId = "";
            ProtocolFileName = "";
            ProtocolFileData = "";
        }

        /// <summary>
        /// A null or empty list gives an empty string. Otherwise each entry goes through its own
        /// ToString on a separate line, e.g. two entries give two "- " lines.
        /// </summary>
        public override string ToString()
        {
            string versionList = string.Empty;
            if (SwUpdateVersionInfoList != null && SwUpdateVersionInfoList.Count > 0)
            {
                var sb = new StringBuilder();
                foreach (var item in SwUpdateVersionInfoList)
                {
                    sb.AppendLine(string.Format("- {0}", item));
                }
                versionList = sb.ToString();
            }

            var result = string.Format("Dump SWUpdateResult:\r\n" +
                "SwUpdateVersionInfoList:  {0}\r\n" +
                "ResultCode:               {1}\r\n" +
                "Result:                   {2}\r\n" +
                "SwUpdateState:            {3}\r\n" +
                "DeviceId:                 {4}\r\n" +
                "ProgressCurrent:          {5}\r\n" +
                "ProgressTotal:            {6}\r\n" +
                "ProtocolFileName:         {7}\r\n" +
                "ProtocolFileData:         {8}r\n", versionList, SwUpdateResultCode, DeviceResult, DeviceSwUpdateState, DeviceId, DeviceProgressCurrent, DeviceProgressTotal, ProtocolFileName, ProtocolFileData);

            return result;
        }
    }
}
