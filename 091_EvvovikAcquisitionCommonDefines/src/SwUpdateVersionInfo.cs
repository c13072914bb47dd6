/*
 * Describes one software version in an update: its index, a version string and the components it
 * contains. Two lookups search ComponentList for the first component that matches, and ToString
 * dumps the list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class SwUpdateVersionInfo
    {
        [XmlElement(ElementName = "VersionIndex")]
        public int VersionIndex;
        [XmlElement(ElementName = "Component")]
        public List<ComponentInfo> ComponentList;

        [XmlElement(ElementName = "Version")]
        public string Version { get; set; }

        /// <summary>
        /// VersionIndex -1 and Version "unknown" are the values that remain when the XML leaves
        /// those elements out.
        /// </summary>
        public SwUpdateVersionInfo()
        {
            ComponentList = new List<ComponentInfo>();
            VersionIndex = -1;
            Version = "unknown";
        }

        /// <summary>
        /// Scans the list in order and returns the first component whose name and actual version
        /// both match. Strings are compared with ==, which is an exact, case-sensitive comparison.
        /// Returns null if nothing matches. A null ComponentList throws.
        /// </summary>
        public ComponentInfo GetComponent(string name, string version)
        {
            foreach (ComponentInfo component in ComponentList)
            {
                if (component.ComponentName == name &&
                    component.ActualVersion == version)
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first component with this ComponentIndex, or null if none has it. Later
        /// duplicates are never reached.
        /// </summary>
        public ComponentInfo GetComponent(int index)
        {
            foreach (ComponentInfo component in ComponentList)
            {
                if (component.ComponentIndex == index)
                {
                    return component;
                }
            }
            return null;
        }

        public override string ToString()
        {
            string comp = string.Empty;
            if (ComponentList != null && ComponentList.Count > 0)
            {
                var sb = new StringBuilder();
                foreach (var item in ComponentList)
                {
                    sb.AppendLine(string.Format("- {0}", item));
                }
                comp = sb.ToString();
            }

            var result = String.Format("Dump SwUpdateVersionInfo:         \r\n" +
                "VersionIndex:   {0}\r\n" +
                "Version:        {1}\r\n" +
                "ComponentList:  {2}\r\n", VersionIndex, Version, comp);
            return result;
        }
    }
}
