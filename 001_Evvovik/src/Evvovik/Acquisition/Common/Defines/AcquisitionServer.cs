/*
 * Describes one acquisition server by name, address, ports, certificate thumbprint and supported
 * devices, and formats it for display and compares it by endpoint. Identity is the IP address and
 * port only: Equals and GetHashCode ignore Name, ServicePort, the thumbprint and the device list,
 * so two instances that name the same endpoint differently compare equal and hash alike.
 * GetNameIpAddressPort builds on GetIpAddressPort, so both leave out a port of zero or less.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class AcquisitionServer : IEquatable<AcquisitionServer>
    {
        [XmlElement(ElementName = "Namespace")]
        public static string NAMESPACE = "AcquisitionServer";

        public static int ACQUISITIONSERVER_WEBSERVICEPORT = 52839;
        public static int ACQUISITIONSERVER_WEBPATIENTPORT = 52838;

        public AcquisitionServer()
        {
        }

        /// <summary>
        /// Copies only Name, IpAddress and Port, so in the copy ServicePort stays 0 and
        /// CertificateThumbprint and SupportedDevices stay null.
        /// </summary>
        public AcquisitionServer(AcquisitionServer acquisitionServer)
        {
            if (acquisitionServer == null)
            {
                throw new ArgumentNullException(nameof(acquisitionServer));
            }

            this.Name = acquisitionServer.Name;
            this.IpAddress = acquisitionServer.IpAddress;
            this.Port = acquisitionServer.Port;
        }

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
            var ipPort = this.IpAddress;
            // A port of zero or less counts as unset: IpAddress "hostA" with Port 52839 gives
            // "hostA:52839", and with Port 0 it gives just "hostA".
            if (this.Port > 0)
                ipPort = $"{this.IpAddress}:{this.Port}";
            return ipPort;
        }

        public string GetNameIpAddressPort()
        {
            var nameIpPort = this.Name;
            // Falls back to the bare endpoint when Name is null or empty. Otherwise Name "Lab"
            // with endpoint "hostA:80" gives "Lab (hostA:80)".
            if (string.IsNullOrEmpty(nameIpPort))
                nameIpPort = GetIpAddressPort();
            else
                nameIpPort = $"{this.Name} ({GetIpAddressPort()})";
            return nameIpPort;
        }

        public override string ToString()
        {
            return $"Name: {this.Name} | IpAddress: {this.IpAddress} | Port: {this.Port} | Thumbprint: {this.CertificateThumbprint}";
        }

        public bool Equals(AcquisitionServer other)
        {
            var result = false;

            if (other != null)
                result = this.IpAddress == other.IpAddress && this.Port == other.Port;

            return result;
        }

        public override bool Equals(object other)
        {
            return this.Equals(other as AcquisitionServer);
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields Equals compares, so equal servers get equal hashes. A
            // null address hashes to the port itself.
            return this.IpAddress == null ? this.Port : this.IpAddress.GetHashCode() ^ this.Port;
        }
    }
}
