/*
 * Describes a device control as XML data: an id, a state string, a list of option codes and a list
 * of key/value attributes, each list written as repeated elements without a wrapping element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    public class DeviceControlAttribute
    {
        [XmlElement(ElementName = "Key")]
        public P2K_EO_CONTROL_ATTR Key { get; set; }
        [XmlElement(ElementName = "Value")]
        public uint Value { get; set; }

        public override string ToString()
        {
            // Renders as, for example, "DeviceControlAttribute: <Key>=5", with the key shown by
            // its enum name.
            return string.Format("DeviceControlAttribute: {0}={1}", Key, Value);
        }
    }

    public class DeviceControl
    {
        [XmlElement(ElementName = "State")]
        public string State { get; set; }
        [XmlElement(ElementName = "ControlId")]
        public P2K_EO_CONTROL_ID ControlId { get; set; }

        [XmlElement(ElementName = "Option")]
        public List<P2K_EO_CONTROL_ATTR> OptionList { get; set; }
        [XmlElement(ElementName = "Attribute")]
        public List<DeviceControlAttribute> AttributeList { get; set; }
    }
}
