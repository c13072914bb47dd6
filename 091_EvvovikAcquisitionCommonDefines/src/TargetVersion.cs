/*
 * Pairs a version index and version string with a component status, for XML and binary
 * serialization, and dumps them as labeled text.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class TargetVersion
    {
        [XmlElement(ElementName = "VersionIndex")]
        public int VersionIndex;
        [XmlElement(ElementName = "ComponentStatus")]
        public COMPONENT_STATUS ComponentStatus;

        [XmlElement(ElementName = "Version")]
        public string Version { get; set; }

        /// <summary>
        /// With no constructor, an unset instance prints VersionIndex 0, an empty Version and the
        /// enum's zero value.
        /// </summary>
        public override string ToString()
        {
            var result = String.Format("Dump TargetVersion:\r\n" +
                "VersionIndex:     {0}\r\n" +
                "Version:          {1}\r\n" +
                "ComponentStatus:  {2}\r\n", VersionIndex, Version, ComponentStatus);
            return result;
        }

    }
}
