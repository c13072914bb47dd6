/*
 * Describes one data processing endpoint as an XML-serializable struct: address, port, name,
 * executable and processing configuration.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using Evvovik.Acquisition.Common.Defines.DataProcessing;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Being a struct, it is copied on assignment and when passed, so changing a copy leaves the
    /// original unchanged. Its reference fields start null.
    /// </summary>
    [Serializable]
    public struct DataProcessingUnit
    {
        [XmlElement(ElementName = "IpAddress")]
        public string IpAddress;

        [XmlElement(ElementName = "Port")]
        public int Port;

        [XmlElement(ElementName = "Name")]
        public string Name;

        [XmlElement(ElementName = "Executable")]
        public string Executable;

        [XmlElement(ElementName = "DataProcessingConfiguration")]
        public DataProcessingConfiguration DataProcessingConfiguration;

        public override string ToString()
        {
            // The configuration is formatted through its own ToString, and a null configuration or
            // null string field prints as empty text.
            return string.Format ("Dump: \r\n" +
                "Executable: {0}\r\n" +
                "IpAddress:  {1}\r\n" +
                "Port:       {2}\r\n" +
                "Name:       {3}\r\n" +
                "Dataprocessing configuration:\r\n{4}\r\n" +
                "------------------------", Executable, IpAddress, Port, Name, DataProcessingConfiguration);
        }

    }
}
