/*
 * Groups hardware components into a named, typed set that serializes to XML. Sets compare by type,
 * name and ordered component list. GenerateHash derives a SHA-1 digest from the serial numbers of
 * four component types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable()]
    public class HardwareSet
    {
        [XmlElement(ElementName = "Type")]
        public HARDWARE_SET_TYPE Type { get; set; }

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "HardwareComponents")]
        public List<HardwareComponent> HardwareComponents { get; set; }
                
        public HardwareSet()
        {
            Type = HARDWARE_SET_TYPE.Unknown;
            HardwareComponents = new List<HardwareComponent>();
        }

        /// <summary>
        /// The new list holds the same HardwareComponent objects as the source. Editing a component
        /// through one set therefore shows in the other, but adding or removing entries does not.
        /// </summary>
        public HardwareSet(HardwareSet copyFrom)
        {
            Type = copyFrom.Type;
            Name = copyFrom.Name;

            HardwareComponents = new List<HardwareComponent>();
            foreach(var hwComp in copyFrom.HardwareComponents)
            {
                HardwareComponents.Add(hwComp);
            }
        }

        /// <summary>
        /// Component lists are compared element by element, in order, using
        /// HardwareComponent.Equals; the same components in a different order make the sets
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            HardwareSet objHWSet = obj as HardwareSet;
            if(objHWSet == null)
            {
                return false;
            }

            if(Type != objHWSet.Type)
            {
                return false;
            }
            else if(Name != objHWSet.Name)
            {
                return false;
            }
            else if(!HardwareComponents.SequenceEqual(objHWSet.HardwareComponents))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Hashes on Type alone. Equals also requires equal types, so equal sets hash alike, while
        /// sets that differ only in name or components share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)Type;
        }

        public HardwareComponent TryGetHardwareComponentWithType(HARDWARE_COMPONENT_TYPE type)
        {
            if(HardwareComponents == null)
            {
                return null;
            }

            for(int idx = 0; idx < HardwareComponents.Count; idx++)
            {
                if(HardwareComponents[idx].Type == type)
                {
                    return HardwareComponents[idx];
                }
            }

            return null;
        }

        /// <summary>
        /// Concatenates the trimmed serial numbers of diaphragm, sensor, tube and generator
        /// components in list order, encodes the text as UTF-16, and returns its 20-byte SHA-1
        /// digest. Order matters: serials " A1 " then "B2" hash the text "A1B2", and reversing the
        /// components gives a different digest. Components of other types never affect the result.
        /// </summary>
        public byte[] GenerateHash()
        {
            string serialnumbers = "";
            foreach (HardwareComponent component in HardwareComponents)
            {
                if (component.Type == HARDWARE_COMPONENT_TYPE.Diaphragm   ||
                    component.Type == HARDWARE_COMPONENT_TYPE.Sensor      ||
                    component.Type == HARDWARE_COMPONENT_TYPE.Tube        ||
                    component.Type == HARDWARE_COMPONENT_TYPE.Generator)
                {
                    serialnumbers += component.SerialNumber.Trim();
                }
            }

            try
            {
                byte[] bytes = (new UnicodeEncoding()).GetBytes(serialnumbers);
                SHA1 sha1 = new SHA1Managed();
                return sha1.ComputeHash(bytes);
            }
            catch (Exception e)
            {
                // Failures while encoding or hashing are rethrown with a prefixed message and the
                // original exception as the inner exception.
                throw new Exception("Failed to compute hash code: " + e.Message, e);
            }
        }
    }
}
