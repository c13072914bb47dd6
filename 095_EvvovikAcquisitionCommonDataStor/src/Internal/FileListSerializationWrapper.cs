/*
 * Serves as the root object of a list file. XmlSerializer writes it as FileList with one File
 * element per entry, and needs the empty constructor to read it back.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.DataStorage.Internal
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    [XmlRoot("FileList")]
    public class FileListSerializationWrapper
    {
        public FileListSerializationWrapper()
        {

        }

        public FileListSerializationWrapper(List<FileListEntry> entries)
        {
            Entries = entries;
        }

        [XmlElement("File")]
        public List<FileListEntry> Entries { get; set; }
    }
}
