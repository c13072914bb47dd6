/*
 * Holds an informational message from an acquisition server, with a name, a code, a message and
 * details, for XML serialization, and formats it as a multi-line block. Unlike the error type, it
 * has no timestamp and prints its code in decimal.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class AcquisitionServerInfo
    {
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "InfoCode")]
        public int InfoCode { get; set; }

        [XmlElement(ElementName = "InfoMessage")]
        public string InfoMessage { get; set; }

        [XmlElement(ElementName = "InfoDetails")]
        public string InfoDetails { get; set; }

        /// <summary>
        /// The cast is needed because a bare null would match both the string constructor and the
        /// copy constructor. Name starts null, while message and details start empty.
        /// </summary>
        public AcquisitionServerInfo()
            : this((string)null)
        {
        }

        public AcquisitionServerInfo(string name)
        {
            this.Name = name;
            this.InfoCode = 0;
            this.InfoMessage = "";
            this.InfoDetails = "";
        }

        public AcquisitionServerInfo(string name, int infoCode, string infoMessage, string infoDetails)
        {
            this.Name = name;
            this.InfoCode = infoCode;
            this.InfoMessage = infoMessage;
            this.InfoDetails = infoDetails;
        }

        /// <summary>
        /// Copies all four fields. A null info throws NullReferenceException, not
        /// ArgumentNullException.
        /// </summary>
        public AcquisitionServerInfo(AcquisitionServerInfo info)
        {
            this.InfoCode = info.InfoCode;
            this.InfoDetails = info.InfoDetails;
            this.InfoMessage = info.InfoMessage;
            this.Name = info.Name;
        }

        public override string ToString()
        {
            return string.Format("Name:        {0}\r\n\r\nInfoCode:    {1}\r\n\r\nInfoMessage: {2}\r\n\r\nInfoDetails: {3}\r\n\r\n",
                this.Name, this.InfoCode, this.InfoMessage, this.InfoDetails);
        }
    }
}
