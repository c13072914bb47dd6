/*
 * Groups the device programs and service programs of one technology, and serializes each entry as
 * a repeated DeviceProgram or DeviceServiceProgram element. A new instance starts with empty lists
 * and, unless a description is given, the INVALID technology member. AddProgram and
 * AddServiceProgram recreate a list that was set to null before appending. ToString prints both
 * lists through DeviceProgram.ToString. Equality compares both lists entry by entry, and the hash
 * uses only the list counts and the technology.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class DeviceTechnology
    {
        /// <summary>
        /// The technology is written as an element called Name, not TechnologyDesc.
        /// </summary>
        [XmlElement(ElementName = "Name")]
        public DEVICE_TECHNOLOGY_DESCRIPTION TechnologyDesc { get; set; }
        [XmlElement(ElementName = "DeviceProgram")]
        public List<DeviceProgram> ProgramList;
        [XmlElement(ElementName = "DeviceServiceProgram")]
        public List<DeviceProgram> ServiceProgramList;

        public DeviceTechnology()
        {
            // The INVALID member marks an instance whose technology has not been set.
            TechnologyDesc = DEVICE_TECHNOLOGY_DESCRIPTION.P2K_DEVICE_TECHNOLOGY_INVALID;
            ProgramList = new List<DeviceProgram>();
            ServiceProgramList = new List<DeviceProgram>();
        }
    
        public DeviceTechnology(DEVICE_TECHNOLOGY_DESCRIPTION technologyDesc)
        {
            TechnologyDesc = technologyDesc;
            ProgramList = new List<DeviceProgram>();
            ServiceProgramList = new List<DeviceProgram>();
        }

        /// <summary>
        /// The program is added as given, with no copy or duplicate check, so adding the same
        /// program twice lists it twice.
        /// </summary>
        public void AddProgram(DeviceProgram program)
        {
            if (ProgramList == null)
            {
                ProgramList = new List<DeviceProgram>();
            }
            ProgramList.Add(program);
        }

        public void AddServiceProgram(DeviceProgram serviceProgram)
        {
            if (ServiceProgramList == null)
            {
                ServiceProgramList = new List<DeviceProgram>();
            }
            ServiceProgramList.Add(serviceProgram);
        }

        /// <summary>
        /// Each list is followed by its own dashed line, so the result holds the technology line,
        /// the programs block and then the service programs block.
        /// </summary>
        public override string ToString()
        {
            string ret;
            string retList;

            ret = string.Format("Technology: {0}\r\nPrograms:", TechnologyDesc);
            retList = "";

            foreach (DeviceProgram programEntry  in ProgramList)
            {
                retList += string.Format("{0}\r\n", programEntry);
            }
            retList += "----------------------";
            ret = string.Format("{0}\r\n{1}", ret, retList);

            retList = "";

            foreach (DeviceProgram programEntry in ServiceProgramList)
            {
                retList += string.Format("{0}\r\n", programEntry);
            }
            retList += "----------------------";
            ret = string.Format("{0}\r\n{1}", ret, retList);
            return ret;
        }

        #region Equality functions

        protected bool Equals(DeviceTechnology other)
        {
            // SequenceEqual compares entries with DeviceProgram.Equals, so order matters: the same
            // programs in a different order are not equal.
            return ProgramList.SequenceEqual(other.ProgramList) && ServiceProgramList.SequenceEqual(other.ServiceProgramList) && TechnologyDesc == other.TechnologyDesc;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((DeviceTechnology) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Counts of the lists, so equal technologies built from separate lists
                // share a hash code.
                var hashCode = (ProgramList != null ? ProgramList.Count : 0);
                // With 2 programs and 1 service program, this gives (2 * 397) ^ 1 = 795, then 795
                // * 397 = 315615, which is then XORed with the technology value.
                hashCode = (hashCode * 397) ^ (ServiceProgramList != null ? ServiceProgramList.Count : 0);
                hashCode = (hashCode * 397) ^ (int) TechnologyDesc;
                return hashCode;
            }
        }

        #endregion
    }
}
