/*
 * Represents one index record, written as attributes of a File element in a list file.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.Acquisition.Common.DataStorage.Internal
{
    public class FileListEntry
    {
        [XmlAttribute("FileName")]
        public string FileName { get; set; }
        [XmlAttribute("Src")]
        public string Source { get; set; }
        [XmlAttribute("Dest")]
        public string Destination { get; set; }
        [XmlAttribute("Sender")]
        public string Sender { get; set; }

        /// <summary>
        /// The file type is stored as its integer value: an enum member with value 3 is written as
        /// FileType="3", and XmlSerializer ignores the enum property itself.
        /// </summary>
        [XmlAttribute("FileType")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public int FileTypeInt
        {
            get { return (int)FileType; }
            set { FileType = (FileType)value; }
        }

        [XmlIgnore]
        public FileType FileType { get; set; }
    }
}
