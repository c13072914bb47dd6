/*
 * Result record for a network function call: which function ran, the device involved and a file
 * name, tagged as NetworkInfoResult through the DataResult property. ToString nests the device's
 * own dump inside its report.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable()]    
    public class NetworkInfoResult : DataResult
    {       
        public override string OrderResultType
        {
            get
            {
                return "NetworkInfoResult";
            }
        }

        [XmlElement(ElementName = "NetworkFunction")]
        public NETWORK_FUNCTION NetworkFunction { get; set; }

        [XmlElement(ElementName = "Device")]
        public Device Device { get; set; }

        [XmlElement(ElementName = "FileName")]
        public string FileName { get; set; }

        /// <summary>
        /// Starts with the invalid function, an empty file name and a fresh Device at version 2.0,
        /// so Device is set as soon as the object is constructed.
        /// </summary>
        public NetworkInfoResult()
        {
            NetworkFunction = NETWORK_FUNCTION.InvalidFunction;
            Device = new Device();
            FileName = "";
        }
        public override string ToString()
        {
            try 
            {
                return string.Format("Type {0}           \r\n" +
                "| OrderResultType:    {1}\r\n" +
                "| NetworkFunction:    {2}\r\n" +
                "| FileName:           {3}\r\n" +
                "| Device:       \r\n{4}" +
                "---------------------------------",
                this.GetType().Name, OrderResultType, NetworkFunction, FileName, Device);
            }
            catch 
            {
                // If formatting throws, falls back to object's default text, which is the full
                // type name.
                return base.ToString();
            }
        }
    }
}
