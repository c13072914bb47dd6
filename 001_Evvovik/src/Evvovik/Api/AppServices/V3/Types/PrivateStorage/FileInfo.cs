/*
 * Describes one stored file for listings: its name, byte size, creation time and a URL string for
 * fetching it, each kept unchecked in a backing field.
 */
#nullable enable

using System;

namespace Evvovik.Api.AppServices.V3.Types.PrivateStorage
{
    public class FileInfo
    {
        #region Fields

        private string? _name;
        /// <summary>
        /// A long lets sizes go past the int range of about 2 GB. Nothing here rejects negative
        /// values.
        /// </summary>
        private long _sizeInBytes;
        /// <summary>
        /// Defaults to DateTime.MinValue until set. The class never converts between local time and
        /// UTC.
        /// </summary>
        private DateTime _creationTime;
        private string? _getUrl;

        #endregion

        #region Properties

        public string? Name
        {
            get => _name;
            set => _name = value;
        }

        public long SizeInBytes
        {
            get => _sizeInBytes;
            set => _sizeInBytes = value;
        }

        public DateTime CreationTime
        {
            get => _creationTime;
            set => _creationTime = value;
        }

        public string? GetUrl
        {
            get => _getUrl;
            set => _getUrl = value;
        }

        #endregion

        #region Constructor

        public FileInfo()
        {
        }

        #endregion
    }
}
