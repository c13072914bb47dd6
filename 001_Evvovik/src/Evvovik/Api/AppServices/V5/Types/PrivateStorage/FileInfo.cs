/*
 * Describes one stored file by name, size in bytes, creation time and a URL string, each held in a
 * private field behind a property that only reads or writes it.
 */
namespace Evvovik.Api.AppServices.V5.Types.PrivateStorage
{
    using System;

   
    /// <summary>
    /// Shares its simple name with System.IO.FileInfo, so code that imports both namespaces must
    /// qualify one of them.
    /// </summary>
    public class FileInfo
    {
        // Fields...
        private string nameValue;
        /// <summary>
        /// A long, so sizes above int.MaxValue (about 2.1 billion bytes) still fit.
        /// </summary>
        private long sizeInBytesValue;
        /// <summary>
        /// Stored with whatever DateTime.Kind it was given; this class does not convert to or from
        /// UTC.
        /// </summary>
        private DateTime creationTimeValue;
        private string getUrlValue;

        // Properties
        public string Name
        {
            get
            {
                return this.nameValue;
            }
            set
            {
                this.nameValue = value;
            }
        }

        public long SizeInBytes
        {
            get
            {
                return this.sizeInBytesValue;
            }
            set
            {
                this.sizeInBytesValue = value;
            }
        }

        public DateTime CreationTime
        {
            get
            {
                return this.creationTimeValue;
            }
            set
            {
                this.creationTimeValue = value;
            }
        }

        public string GetUrl
        {
            get
            {
                return this.getUrlValue;
            }
            set
            {
                this.getUrlValue = value;
            }
        }
    }
}
