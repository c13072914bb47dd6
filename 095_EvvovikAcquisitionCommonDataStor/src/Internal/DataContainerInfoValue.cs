/*
 * Defines the XML shape of the container info record, with DataContainer as the root and one
 * element per field. The parameterless constructor fills in Version. XmlSerializer also calls that
 * constructor before reading, so a stored record without a Version element comes back with the
 * default.
 */
using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.Acquisition.Common.DataStorage.Internal
{
    [Serializable]
    [XmlRoot(ElementName = "DataContainer")]
    public class DataContainerInfoValue
    {
        public DataContainerInfoValue()
        {
            Version = new Version(3, 0, 0, 0).ToString();
        }

        /// <summary>
        /// Throws ArgumentNullException on null. Otherwise it starts from the default constructor
        /// and overwrites the fields assigned below with the source's values.
        /// </summary>
        public DataContainerInfoValue(DataContainerInfoValue dataContainerInfo) : this()
        {
            if (dataContainerInfo == null)
            {
                throw new ArgumentNullException(nameof(dataContainerInfo));
            }
            Version = dataContainerInfo.Version;
            Type = dataContainerInfo.Type;
            CreationDate = dataContainerInfo.CreationDate;
            Comment = dataContainerInfo.Comment;
            Creator = dataContainerInfo.Creator;
            State = dataContainerInfo.State;
        }

        [XmlElement(ElementName = "Version")]
        public string Version { get; set; }

        [XmlElement(ElementName = "Type")]
        public DataContainerType Type { get; set; }

        /// <summary>
        /// The element name differs from the property name; stored files use DateCreated.
        /// </summary>
        [XmlElement(ElementName = "DateCreated")]
        public DateTime CreationDate { get; set; }

        [XmlElement(ElementName = "Comment")]
        public string Comment { get; set; }

        [XmlElement(ElementName = "Creator")]
        public string Creator { get; set; }

        [XmlElement(ElementName = "State")]
        public DataContainerState State { get; set; }

        [XmlElement(ElementName = "OrderId")]
        public Guid OrderId { get; set; }

        [XmlElement(ElementName = "PatientId")]
        public Guid PatientId { get; set; }

        [XmlElement(ElementName = "DeviceProgram")]
        public DeviceProgram DeviceProgram { get; set; }
    }
}
