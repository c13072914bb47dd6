using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// File transfer unit. Origin is XmlIgnore, so it is lost in an XML round trip. Sender is still
    /// serialized for older readers.
    /// </summary>
    [Serializable]
    public class DataPackage
    {
        /// <summary>
        /// Contains the information wether the Data Package originates from the local PC, the AcquisitionServer or the VRSInterface.
        /// </summary>
        [XmlIgnore]
        public DataPackageOrigin Origin { get; set; }

        /// <summary>
        /// Contains information from which session the dataPackage should/could be sent.
        /// </summary>
        public Int64 SessionId { get; set; }

        /// <summary>
        /// Use <see cref="Origin"/> instead.
        /// </summary>
        [Obsolete("Use the typed Origin property instead.")]
        public string Sender;

        /// <summary>
        /// Binary stream contain the file, if FileName and Data is provided, the acquisition server will 
        /// only upload the the file to the destination transfers and leaves the data binary
        /// otherwise the server will dump the binary into a file at the destination.
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Name of the file including file extension. Can be path.
        /// Use in conjunction with <see cref="Data"/>.
        /// </summary>
        public string FileName;

        /// <summary>
        /// source path to operated on. e.g. copy etc.
        /// </summary>
        public string Src;

        /// <summary>
        /// destination path to operated on. e.g. copy etc.
        /// </summary>
        public string Dest;

        /// <summary>
        /// set one of the FileType.
        /// </summary>
        public FileType FileType;


        /// <summary>
        /// Data and Src start as empty values instead of null. FileName, Dest and Sender stay null
        /// until they are set.
        /// </summary>
        public DataPackage()
        {
            Data = new byte[0];
            Src = "";
        }

        public override string ToString()
        {
            // Data is a settable property, so it may be null here. Printing it as "(null)" keeps
            // ToString from throwing.
            string dataLength = Data == null ? "(null)" : Data.Length.ToString();

            return string.Format("Sender:      {0}\r\nData length: {1}\r\nFileName:    {2}\r\nSrc:         {3}\r\nDest:        {4}\r\nFileType:    {5}",
        Origin.ToString(), dataLength, FileName, Src, Dest, this.FileType
        );
        }

    }
}
