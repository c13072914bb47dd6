/*
 * Carries one error report for both DataContract and XML serialization: a name, a numeric code, a
 * message, details and a UTC timestamp. It renders the report as a multi-line text block. Fresh
 * constructors stamp the current UTC time. The copying constructors take the source's timestamp
 * rather than renewing it.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    [DataContract]
    public class AcquisitionServerError
    {
        [DataMember]
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [DataMember]
        [XmlElement(ElementName = "ErrorCode")]
        public int ErrorCode { get; set; }

        [DataMember]
        [XmlElement(ElementName = "ErrorMessage")]
        public string ErrorMessage { get; set; }

        [DataMember]
        [XmlElement(ElementName = "ErrorDetails")]
        public string ErrorDetails { get; set; }

        [DataMember]
        [XmlElement(ElementName = "TimeStampUtc")]
        public DateTime TimeStampUtc { get; set; }

        public AcquisitionServerError()
            : this(string.Empty)
        {
        }

        public AcquisitionServerError(string name)
        {
            this.Name = name;
            this.ErrorCode = 0;
            // Message and details start empty rather than null, so ToString prints blanks for
            // them.
            this.ErrorMessage = ErrorDetails = string.Empty;
            this.TimeStampUtc = DateTime.UtcNow;
        }

        /// <summary>
        /// Keeps the source's Name. A null error throws NullReferenceException when error.Name is
        /// read, before the chained constructor runs.
        /// </summary>
        public AcquisitionServerError(AcquisitionServerError error)
            : this(error.Name, error)
        {
        }

        public AcquisitionServerError(string name, AcquisitionServerError error)
        {
            this.Name = name;
            this.ErrorCode = error.ErrorCode;
            this.ErrorDetails = error.ErrorDetails;
            this.ErrorMessage = error.ErrorMessage;
            this.TimeStampUtc = error.TimeStampUtc;
        }

        public AcquisitionServerError(string name, int errorCode, string errorMessage, string errorDetails)
        {
            this.Name = name;
            this.ErrorCode = errorCode;
            this.ErrorMessage = errorMessage;
            this.ErrorDetails = errorDetails;
            this.TimeStampUtc = DateTime.UtcNow;
        }

        public override string ToString()
        {
            // The code is printed in hex, so EC_GENERAL_ERROR (16777215) shows as 0xFFFFFF. The
            // "u" format prints the timestamp in universal sortable form with a trailing Z.
            return string.Format("Name:         {0}\r\n\r\nErrorCode:    0x{1:X}\r\n\r\nErrorMessage: {2}\r\n\r\nErrorDetails: {3}\r\n\r\nTimeStampUtc: {4}\r\n\r\n",
                this.Name, this.ErrorCode, this.ErrorMessage, this.ErrorDetails, this.TimeStampUtc.ToString("u"));
        }
    }
}
