/*
 * Describes a block of device memory for XML exchange: which device, the start address, a size,
 * the bytes themselves, and a state text. The copy constructor gives the copy its own byte array.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{    
    [Serializable]
    public class DeviceDataMemory
    {
        [XmlElement(ElementName = "State")]
        public string State { get; set; }

        [XmlElement(ElementName = "DeviceId")]
        public NETAPI_DEVICE_ID DeviceId { get; set; }

        [XmlElement(ElementName = "StartAddress")]
        public int StartAddress { get; set; }

        /// <summary>
        /// Stored independently of Data; nothing here checks it against Data.Length, and the copy
        /// constructor carries both over unchanged.
        /// </summary>
        [XmlElement(ElementName = "Size")]
        public int Size { get; set; }

        [XmlElement(ElementName = "Data")]
        public byte[] Data { get; set; }

        /// <summary>
        /// Defaults to the null device id, address 0, size 0 and an empty array rather than null.
        /// </summary>
        public DeviceDataMemory()
        {
            State = "";
            DeviceId = NETAPI_DEVICE_ID.P2K_NETAPI_DEVICE_ID_NULL;
            StartAddress = 0;
            Size = 0;
            Data = new byte[0];
        }

        public DeviceDataMemory(DeviceDataMemory deviceDataMemory)
        {
            State = deviceDataMemory.State;
            DeviceId = deviceDataMemory.DeviceId;
            StartAddress = deviceDataMemory.StartAddress;
            Size = deviceDataMemory.Size;
            Data = new byte[deviceDataMemory.Data.Count()];
            System.Buffer.BlockCopy(deviceDataMemory.Data, 0, Data, 0, deviceDataMemory.Data.Count());
        }
    }
}
