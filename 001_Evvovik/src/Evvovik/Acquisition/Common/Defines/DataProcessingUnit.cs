/*
 * Serializable settings of one data processing unit: address, port, name, executable and
 * processing configuration. Because this is a struct, assigning it copies all five fields, and an
 * unset instance has null strings and port 0.
 */
using System.Xml.Serialization;
using System;
using Evvovik.Acquisition.Common.Defines.DataProcessing;

namespace Evvovik.Acquisition.Common.Defines
{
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
            // Fields are dumped in a different order from their declaration, starting with
            // Executable. The configuration is embedded through its own string form.
            return String.Format(
                "Dump: \r\nExecutable: {0}\r\nIpAddress:  {1}\r\nPort:       {2}\r\nName:       {3}\r\nDataprocessing configuration:\r\n{4}\r\n------------------------",
                Executable, IpAddress, Port, Name, DataProcessingConfiguration);
        }
    }
}
