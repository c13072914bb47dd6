/*
 * Wraps a single full path string for XML serialization. It has a copying constructor, and
 * ToString returns the path itself.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class DataContainerPath
    {  
        public DataContainerPath()
        {
        }

        public DataContainerPath(string fullPath)
        {
            FullPath = fullPath;
        }

        public DataContainerPath(DataContainerPath dataContainer) : this()
        {
            if (dataContainer == null)
            {
                throw new ArgumentNullException("dataContainer");
            }
           FullPath = dataContainer.FullPath;
        }

        [XmlElement(ElementName = "FullPath")]
        public string FullPath { get; set; }

        /// <summary>
        /// Returns null when FullPath was never set, as after the parameterless constructor.
        /// </summary>
        public override string ToString()
        {
            return FullPath;
        }
    }
}
