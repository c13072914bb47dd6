/*
 * Wraps a single full path for XML serialization, and ToString returns that path unchanged.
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
            this.FullPath = fullPath;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null source, while the string constructor accepts a
        /// null path.
        /// </summary>
        public DataContainerPath(DataContainerPath dataContainer) : this()
        {
            if (dataContainer == null)
            {
                throw new ArgumentNullException("dataContainer");
            }

            this.FullPath = dataContainer.FullPath;
        }

        [XmlElement(ElementName="FullPath")]
        public string FullPath { get; set; }

        public override string ToString()
        {
            return this.FullPath;
        }
    }
}
