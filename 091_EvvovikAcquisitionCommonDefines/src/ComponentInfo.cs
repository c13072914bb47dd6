/*
 * Describes one software component for XML exchange: an index, a name, the version actually
 * present and a list of target versions. ToString builds a multi-line dump that embeds each target
 * version's own text, and GetVersion picks one target version from the list by its index.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class ComponentInfo
    {

        [XmlElement(ElementName = "ComponentIndex")]
        public int ComponentIndex;

        [XmlElement(ElementName = "ComponentName")]
        public string ComponentName { get; set; }


        [XmlElement(ElementName = "ActualVersion")]
        public string ActualVersion { get; set; }

        /// <summary>
        /// With XmlElement on a list, each entry is written as its own TargetVersion element
        /// directly inside the component, with no wrapping list element.
        /// </summary>
        [XmlElement(ElementName = "TargetVersion")]
        public List<TargetVersion> TargetVersionList;


        public ComponentInfo()
        {
            TargetVersionList = new List<TargetVersion>();
        }



        public override string ToString()
        {
            string version = string.Empty;
            // A null or empty list leaves the version text empty; otherwise each entry becomes its
            // own line starting with a dash.
            if(TargetVersionList != null)
            {
                if (TargetVersionList.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (TargetVersion tv in TargetVersionList)
                    {
                        sb.AppendLine(string.Format("- {0}", tv));
                    }
                    version = sb.ToString();
                }
            }

            return string.Format("Dump ComponentInfo: \r\nComponentIndex:     {0}\r\nComponentName:      {1}\r\nActualVersion:      {2}\r\nTargetVersionList:  {3}\r\n", ComponentIndex, ComponentName, ActualVersion, version);
        }
        
        /// <summary>
        /// Find the version for this component 
        /// </summary>
        /// <param name="versionIndex">key to search for</param>
        /// <returns>corresponding version</returns>
        public TargetVersion GetVersion(int versionIndex)
        {
            // Linear search that returns the first entry whose VersionIndex matches, or null when
            // none does; for example, entries with indices 1 and 3 searched for 2 give null.
            foreach (TargetVersion item in TargetVersionList)
            {
                if (item.VersionIndex == versionIndex)
                {
                    return item;
                }
            }

            return null;
        }
    }
}
