/*
 * Holds the identifying and network settings of one device in an XML-serializable form, and
 * derives a combined Uid string from the serial number and device type. The Uid getter appends a
 * fixed GUID literal chosen by ConvertDeviceTypeIntoPluginGuid. The setter splits the string and
 * maps the GUID text back through ConvertPluginGuidToDeviceType, so the two switches must list the
 * same pairs for a round trip to restore DeviceType.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// DeviceBase represents the base information about a device used
    /// to uniquely a specific device and create an instance of it.
    /// </summary>
    [Serializable]
    public class DeviceBase
    {
        public DeviceBase(Device device)
        {
            // Copies seven fields from the given Device; device must not be null, since its
            // members are read directly.
            this.DeviceType = device.DeviceType;
            this.IpAddress = device.IpAddress;
            this.Name = device.Name;
            this.Location = device.Location;
            this.SubnetMask = device.SubnetMask;
            this.StandardGateway = device.StandardGateway;
            this.SerialNumber = device.SerialNumber;
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances while reading
        /// XML.
        /// </summary>
        public DeviceBase()
        {
        }

        [XmlElement(ElementName = "Uid")]
        public string Uid
        {
            get
            {
                // Example: SerialNumber "123" with DEVICE_TYPE_OP_SL gives "123_" followed by that
                // type's GUID literal; a type with no case gets the text of a default-constructed
                // Guid instead.
                return SerialNumber + "_" + ConvertDeviceTypeIntoPluginGuid(this.DeviceType);
            }
            set
            {
                // The first segment becomes SerialNumber and the last becomes the GUID text, so
                // for "123_<guid>" the serial is "123"; a string switch compares ordinally and
                // case-sensitively, so the GUID text must match a literal exactly.
                string[] s = value.Split('_');

                SerialNumber = s.FirstOrDefault();
                DeviceType = ConvertPluginGuidToDeviceType(s.LastOrDefault());

            }
        }
        [XmlElement(ElementName = "SerialNumber")]
        public string SerialNumber { get; set; }

        [XmlElement(ElementName = "DeviceType")]
        public DEVICE_TYPE DeviceType { get; set; }

        [XmlElement(ElementName = "IpAddress")]
        public string IpAddress { get; set; }

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "Location")]
        public string Location { get; set; }

        [XmlElement(ElementName = "StandardGateway")]
        public string StandardGateway { get; set; }
        [XmlElement(ElementName = "SubnetMask")]
        public string SubnetMask { get; set; }

        private static string ConvertDeviceTypeIntoPluginGuid(DEVICE_TYPE deviceType)
        {
            switch (deviceType)
            {
                case DEVICE_TYPE.DEVICE_TYPE_OP_SL: return "b7b71f75-f771-4f72-8294-ec5f260abaec";
                case DEVICE_TYPE.DEVICE_TYPE_OP_S: return "E10553A8-54A0-429D-9A50-093364E1C35C";
                case DEVICE_TYPE.DEVICE_TYPE_AXEOS: return "ccb0054f-a8d5-4251-a7ff-d6f961974a2d";
                case DEVICE_TYPE.DEVICE_TYPE_OP_XG: return "D00A07DC-7AED-11D7-BB6F-00E0292C9AA8";
                case DEVICE_TYPE.DEVICE_TYPE_OP_E: return "90015230-73C9-41C8-86DD-EB5479FA4202";
                case DEVICE_TYPE.DEVICE_TYPE_OP_XG_3D: return "F1E0BA7A-2700-4087-AD4C-E9CF7C41D1C3";
                case DEVICE_TYPE.DEVICE_TYPE_OP_CB: return "BBDACF49-3A13-4494-AB47-AC92A7C69E29";
            }

            return new Guid().ToString();
        }

        private static DEVICE_TYPE ConvertPluginGuidToDeviceType(string pluginGuid)
        {
            switch (pluginGuid)
            {
                case "b7b71f75-f771-4f72-8294-ec5f260abaec": return DEVICE_TYPE.DEVICE_TYPE_OP_SL;
                case "E10553A8-54A0-429D-9A50-093364E1C35C": return DEVICE_TYPE.DEVICE_TYPE_OP_S;
                case "ccb0054f-a8d5-4251-a7ff-d6f961974a2d": return DEVICE_TYPE.DEVICE_TYPE_AXEOS;
                case "D00A07DC-7AED-11D7-BB6F-00E0292C9AA8": return DEVICE_TYPE.DEVICE_TYPE_OP_XG;
                case "90015230-73C9-41C8-86DD-EB5479FA4202": return DEVICE_TYPE.DEVICE_TYPE_OP_E;
                case "F1E0BA7A-2700-4087-AD4C-E9CF7C41D1C3": return DEVICE_TYPE.DEVICE_TYPE_OP_XG_3D;
                case "BBDACF49-3A13-4494-AB47-AC92A7C69E29": return DEVICE_TYPE.DEVICE_TYPE_OP_CB;
            }

            // Any text not equal to one of the seven literals, including a differently cased GUID,
            // ends here.
            return DEVICE_TYPE.DEVICE_TYPE_NOT_AVAILABLE;
        }
    }
}
