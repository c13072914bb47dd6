/*
 * Groups the normal and service programs a device offers for one technology, serialized to XML as
 * a Name element followed by repeated DeviceProgram and DeviceServiceProgram elements. Programs
 * are added through AddProgram and AddServiceProgram, which create their list on first use.
 * Equality compares both lists in order using DeviceProgram.Equals.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    [Serializable]
    public class DeviceTechnology
    {
        /// <summary>
        /// Written as element "Name", not "TechnologyDesc", so XML readers must look for that name.
        /// </summary>
        [XmlElement(ElementName = "Name")]
        public DEVICE_TECHNOLOGY_DESCRIPTION TechnologyDesc { get; set; }

        [XmlElement(ElementName = "DeviceProgram")]
        public List<DeviceProgram> ProgramList;

        [XmlElement(ElementName = "DeviceServiceProgram")]
        public List<DeviceProgram> ServiceProgramList;

        /// <summary>
        /// Used by XmlSerializer; a technology read from XML without a Name element keeps
        /// P2K_DEVICE_TECHNOLOGY_INVALID.
        /// </summary>
        public DeviceTechnology()
        {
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
        /// The given list is stored by reference, not copied.
        /// </summary>
        public DeviceTechnology(DEVICE_TECHNOLOGY_DESCRIPTION technologyDesc, List<DeviceProgram> programList)
        {
            TechnologyDesc = technologyDesc;
            ProgramList = programList;
        }

        public DeviceTechnology(DEVICE_TECHNOLOGY_DESCRIPTION technologyDesc, List<DeviceProgram> programList,
                                List<DeviceProgram> serviceProgramList)
        {
            TechnologyDesc = technologyDesc;
            ProgramList = programList;
            ServiceProgramList = serviceProgramList;
        }

        /// <summary>
        /// Creates the list on first use, so a technology built with a null list can still take
        /// programs.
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

        public override string ToString()
        {
            // Output is the header, then each program's DeviceProgram.ToString text on its own
            // line and a dashed line, then the same for service programs.
            string header = string.Format("Technology: {0}\r\nPrograms:", TechnologyDesc);
            string programs = "";

            foreach (var v in ProgramList)
            {
                programs += string.Format("{0}\r\n", v);
            }
            programs += "----------------------";

            string servicePrograms = "";
            foreach (var v in ServiceProgramList)
            {
                servicePrograms += string.Format("{0}\r\n", v);
            }
            servicePrograms += "----------------------";

            return string.Format("{0}\r\n{1}\r\n{2}", header, programs, servicePrograms);
        }
    
        #region Equality functions

        protected bool Equals(DeviceTechnology other)
        {
            // SequenceEqual calls DeviceProgram.Equals for each pair, so programs are compared by
            // content and their order matters.
            return ProgramList.SequenceEqual(other.ProgramList) && ServiceProgramList.SequenceEqual(other.ServiceProgramList) && TechnologyDesc == other.TechnologyDesc;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((DeviceTechnology) obj);
        }

        /// <summary>
        /// Only TechnologyDesc is hashed, so technologies that Equals finds equal share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            // Example: a TechnologyDesc whose underlying value is 3 hashes to 3.
            return (int) TechnologyDesc;
        }

        #endregion
    }
}
