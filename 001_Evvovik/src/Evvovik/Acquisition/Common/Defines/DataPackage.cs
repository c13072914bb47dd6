using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Transport Object, describes an exchange Datafile
    /// </summary>
    [Serializable]
    public class DataPackage
    {
        /// <summary>
        /// Optional: origin of a package
        /// </summary>
        [Obsolete("Use the typed Origin property instead.")]
        public string Sender;

        /// <summary>
        /// Data file name
        /// </summary>
        public string FileName;

        /// <summary>
        /// Source path
        /// </summary>
        public string Src;

        /// <summary>
        /// Destination path
        /// </summary>
        public string Dest;

        /// <summary>
        /// Type Data file
        /// </summary>
        public FileType FileType;

        /// <summary>
        /// Create a new DataPackage
        /// </summary>
        public DataPackage()
        {
            // Data starts as an empty array rather than null, so Data.Length is 0 on a new
            // package. A caller can still assign null, which ToString reports as "(null)".
            this.Data = new byte[0];
            this.Src = "";
        }

        /// <summary>
        /// Origin is excluded from XML, so a deserialized package carries only the default Origin.
        /// </summary>
        [XmlIgnore]
        public DataPackageOrigin Origin { get; set; }

        /// <summary>
        /// Data file content
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// SessionId has no attribute, so it serializes under its own name and defaults to 0.
        /// </summary>
        public long SessionId { get; set; }

        public override string ToString()
        {
            string dataLength = this.Data == null ? "(null)" : this.Data.Length.ToString();
            return string.Format("Sender:      {0}\r\nData length: {1}\r\nFileName:    {2}\r\nSrc:         {3}\r\nDest:        {4}\r\nFileType:    {5}", 
                this.Origin.ToString(), dataLength, this.FileName, this.Src, this.Dest, this.FileType);
        }
    }
}
