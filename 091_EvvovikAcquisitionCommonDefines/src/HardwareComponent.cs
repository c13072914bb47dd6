/*
 * Identifies one hardware component by type, name and serial number, with value equality over all
 * three. This lets components be compared and hashed, for example in HardwareSet's list
 * comparison.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable()]
    public class HardwareComponent
    {
        [XmlElement(ElementName = "Type")]
        public HARDWARE_COMPONENT_TYPE Type { get; set; }

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "SerialNumber")]
        public string SerialNumber { get; set; }
        
        public HardwareComponent()
        {
            Type = HARDWARE_COMPONENT_TYPE.Unknown;
        }

        /// <summary>
        /// Two components are equal only when type, name and serial number all match. String
        /// comparison is ordinal, and two null strings count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            HardwareComponent objHWC = obj as HardwareComponent;
            if(objHWC == null)
            {
                return false;
            }

            if(Type != objHWC.Type)
            {
                return false;
            }
            else if(Name != objHWC.Name)
            {
                return false;
            }
            else if(SerialNumber != objHWC.SerialNumber)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// XORs the type's numeric value with the two string hashes, counting null strings as 0, so
        /// equal components always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            int hCodeName = Name == null ? 0 : Name.GetHashCode();
            int hCodeSN = SerialNumber == null ? 0 : SerialNumber.GetHashCode();
            return (int)Type ^ hCodeName ^ hCodeSN;
        }
    }
}
