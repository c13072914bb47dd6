/*
 * Collects the technologies a device supports, plus its appearance, in a value type that
 * serializes to XML with one DeviceTechnology element per list entry. TechnologyList is created on
 * the first AddTechnology call, and HasTechnology scans it for a matching TechnologyDesc.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// DeviceCaps contains all technologies (e.g. OPG, PANO, TCG) supported on a device
    /// </summary>
    [Serializable]
    public struct DeviceCaps
    {
        [XmlElement(ElementName = "DeviceTechnology")]
        public List<DeviceTechnology> TechnologyList;
        [XmlElement(ElementName = "Appearance")]
        public DEVICE_APPEARANCE_DESCRIPTION Appearance;

        public void AddTechnology(DEVICE_TECHNOLOGY_DESCRIPTION technologyDescription)
        {
            var deviceTechnology = new DeviceTechnology(technologyDescription);
            AddTechnology(deviceTechnology);
        }

        public void AddTechnology(DeviceTechnology deviceTechnology)
        {
            // Being a struct, the list is created on the copy this call runs on; copies taken
            // earlier keep a null list, while copies taken afterwards share the same list
            // instance.
            if (TechnologyList == null)
            {
                TechnologyList = new List<DeviceTechnology>();
            }

            TechnologyList.Add(deviceTechnology);
        }

        public void SetAppearance(DEVICE_APPEARANCE_DESCRIPTION appearance)
        {
            Appearance = appearance;
        }

        public override string ToString()
        {
            string header = string.Format("DeviceCaps dump: \r\nAppearance: {0}\r\n", Appearance);
            string technologies = "";

            if (TechnologyList == null)
            {
                TechnologyList = new List<DeviceTechnology>();
            }

            // Each technology is rendered by DeviceTechnology.ToString on its own line, followed
            // by a dashed line and a closing row of equals signs.
            foreach (var v in TechnologyList)
            {
                technologies += string.Format("{0}\r\n", v);
            }
            technologies += "----------------------";

            return string.Format("{0}Technologies:\r\n{1}\r\n===============================", header, technologies);
        }
        public bool HasTechnology(DEVICE_TECHNOLOGY_DESCRIPTION technology)
        {
            // Linear scan that returns at the first technology whose TechnologyDesc matches.
            foreach (var v in TechnologyList)
            {
                if (v.TechnologyDesc == technology)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
