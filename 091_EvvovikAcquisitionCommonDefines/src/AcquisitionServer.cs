/*
 * Describes acquisition server endpoints and the error and info records exchanged with them, all
 * as XML-serializable types. AcquisitionServer identifies a server by IpAddress and Port only:
 * Equals and GetHashCode use just those two, and its text helpers join them into display strings.
 * AcquisitionServerError and AcquisitionServerInfo are code, message and detail records with
 * copying constructors; the error also carries a UTC timestamp and data contract attributes.
 * AcquisitionServerErrorExt pairs an error with the client and order it belongs to.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class AcquisitionServer : IEquatable<AcquisitionServer>
    {
        public AcquisitionServer()
        {
        }

        /// <summary>
        /// Only Name, IpAddress and Port are copied; ServicePort, CertificateThumbprint and
        /// SupportedDevices keep their defaults. The copy still equals the source, because equality
        /// looks only at address and port.
        /// </summary>
        public AcquisitionServer(AcquisitionServer acquisitionServer)
        {
            if (acquisitionServer == null) throw new ArgumentNullException("acquisitionServer");
            Name = acquisitionServer.Name;
            IpAddress = acquisitionServer.IpAddress;
            Port = acquisitionServer.Port;
        }

        /// <summary>
        /// XmlSerializer writes only instance members, so this static value is not part of a
        /// serialized server.
        /// </summary>
        [XmlElement(ElementName = "Namespace")]
        public static string NAMESPACE = "AcquisitionServer";

        public static int ACQUISITIONSERVER_WEBSERVICEPORT = 52839;

        public static int ACQUISITIONSERVER_WEBPATIENTPORT = 52838;

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "IpAddress")]
        public string IpAddress { get; set; }

        [XmlElement(ElementName = "Port")]
        public int Port { get; set; }

        [XmlElement(ElementName = "ServicePort")]
        public int ServicePort { get; set; }

        [XmlElement(ElementName = "CertificateThumbprint")]
        public string CertificateThumbprint { get; set; }

        [XmlElement(ElementName = "SupportedDevices")]
        public List<string> SupportedDevices { get; set; }

        public string GetIpAddressPort()
        {
            string ipAddressPort = IpAddress;
            // A Port of zero or below shows no port: IpAddress "host1" with Port 52839 gives
            // "host1:52839", and with Port 0 just "host1".
            if (Port > 0)
            {
                ipAddressPort = string.Format("{0}:{1}", IpAddress, Port);
            }
            return ipAddressPort;
        }

        public string GetNameIpAddressPort()
        {
            string nameIpAddressPort = Name;
            // A null or empty Name falls back to the address alone; otherwise Name "Srv" gives
            // "Srv (host1:52839)".
            if (string.IsNullOrEmpty(nameIpAddressPort))
            {
                nameIpAddressPort = GetIpAddressPort();
            }
            else
            {
                nameIpAddressPort = string.Format("{0} ({1})", Name, GetIpAddressPort());
            }
            return nameIpAddressPort;
        }

        public override string ToString()
        {
            return string.Format("Name: {0} | IpAddress: {1} | Port: {2} | Thumbprint: {3}", Name, IpAddress, Port, CertificateThumbprint);
        }

        public bool Equals(AcquisitionServer other)
        {
            var equal = false;
            if (other != null)
            {
                // Name, ServicePort, the thumbprint and the device list are ignored, so two
                // records with different names but the same address and port are equal.
                equal = (IpAddress == other.IpAddress && Port == other.Port);
            }
            return equal;
        }

        public override bool Equals(object other)
        {
            return this.Equals(other as AcquisitionServer);
        }

        public override int GetHashCode()
        {
            // Hashes the same two members that Equals compares, so equal servers get equal hashes.
            // A null IpAddress hashes to the port alone.
            if (IpAddress == null)
            {
                return Port;
            }
            return IpAddress.GetHashCode() ^ Port;
        }

    }

    /// <summary>
    /// Each member has both an XML attribute and a DataMember attribute, so XmlSerializer and the
    /// data contract serializer write the same members.
    /// </summary>
    [Serializable]
    [DataContract]
    public class AcquisitionServerError
    {
        [XmlElement(ElementName = "Name")]
        [DataMember]
        public string Name { get; set; }

        [XmlElement(ElementName = "ErrorCode")]
        [DataMember]
        public int ErrorCode { get; set; }

        [XmlElement(ElementName = "ErrorMessage")]
        [DataMember]
        public string ErrorMessage { get; set; }

        [XmlElement(ElementName = "ErrorDetails")]
        [DataMember]
        public string ErrorDetails { get; set; }

        [XmlElement(ElementName = "TimeStampUtc")]
        [DataMember]
        public DateTime TimeStampUtc { get; set; }

        /// <summary>
        /// Delegates with an empty name, so Name is never null after default construction and the
        /// timestamp is the creation time.
        /// </summary>
        public AcquisitionServerError()
            : this(string.Empty)
        {
        }

        public AcquisitionServerError(string name)
        {
            Name = name;
            ErrorCode = 0;
            ErrorMessage = ErrorDetails = string.Empty;
            TimeStampUtc = DateTime.UtcNow;
        }

        /// <summary>
        /// Keeps the source's name. error is read without a null check, so a null argument throws
        /// NullReferenceException.
        /// </summary>
        public AcquisitionServerError(AcquisitionServerError error)
            : this(error.Name, error)
        {
        }

        /// <summary>
        /// Unlike the other constructors, this keeps the source's TimeStampUtc instead of taking
        /// the current time, so a renamed copy still reports when the original error was recorded.
        /// </summary>
        public AcquisitionServerError(string name, AcquisitionServerError error)
        {
            Name = name;
            ErrorCode = error.ErrorCode;
            ErrorDetails = error.ErrorDetails;
            ErrorMessage = error.ErrorMessage;
            TimeStampUtc = error.TimeStampUtc;
        }

        public AcquisitionServerError(string name, int errorCode, string errorMessage, string errorDetails)
        {
            Name = name;
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
            ErrorDetails = errorDetails;
            TimeStampUtc = DateTime.UtcNow;
        }

        public override string ToString()
        {
            // ErrorCode prints as uppercase hex without leading zeros, so 0x00FF0003 shows as
            // 0xFF0003; the timestamp uses the "u" universal sortable pattern.
            return string.Format("Name:         {0}\r\n\r\nErrorCode:    0x{1:X}\r\n\r\nErrorMessage: {2}\r\n\r\nErrorDetails: {3}\r\n\r\nTimeStampUtc: {4}\r\n\r\n",
                Name, ErrorCode, ErrorMessage, ErrorDetails, TimeStampUtc.ToString("u"));

        }

    }

    /// <summary>
    /// Every field is a DataMember, so data contract serialization writes all of them.
    /// </summary>
    [Serializable]
    [DataContract]
    public class AcquisitionServerErrorExt
    {
        /// <summary>
        /// Stays null after the parameterless constructor, and OrderId stays Guid.Empty until it is
        /// set.
        /// </summary>
        [DataMember]
        public AcquisitionServerError Error;
        [DataMember]
        public string ClientId; // Contains the IP or the name of the client. Can be used to track down the client.
        [DataMember]
        public String Sender;   // Sender of the failed order.
        [DataMember]
        public Guid OrderId;	// Id of the failed order.

        public AcquisitionServerErrorExt()
        {
        }
    }

    /// <summary>
    /// The parameterless constructor is there for XmlSerializer.
    /// </summary>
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
        /// The cast picks the string constructor over the copying one, because a bare null would
        /// match both single-argument overloads. Name stays null, but message and details become
        /// empty strings.
        /// </summary>
        public AcquisitionServerInfo()
            : this((string)null)
        {
        }

        public AcquisitionServerInfo(string name)
        {
            Name = name;
            InfoCode = 0;
            InfoMessage = "";
            InfoDetails = "";
        }

        public AcquisitionServerInfo(string name, int infoCode, string infoMessage, string infoDetails)
        {
            Name = name;
            InfoCode = infoCode;
            InfoMessage = infoMessage;
            InfoDetails = infoDetails;
        }

        /// <summary>
        /// There is no null check here, so a null info throws NullReferenceException on the first
        /// read.
        /// </summary>
        public AcquisitionServerInfo(AcquisitionServerInfo info)
        {
            InfoCode = info.InfoCode;
            InfoDetails = info.InfoDetails;
            InfoMessage = info.InfoMessage;
            Name = info.Name;
        }

        public override string ToString()
        {
            // InfoCode prints in decimal, unlike the hex code in AcquisitionServerError.ToString.
            return string.Format("Name:        {0}\r\n\r\nInfoCode:    {1}\r\n\r\nInfoMessage: {2}\r\n\r\nInfoDetails: {3}\r\n\r\n",
                Name, InfoCode, InfoMessage, InfoDetails);
        }
    }
}
