/*
 * The data shared by acceptance and constancy quality checks. Its constructors are internal, so
 * only this assembly can create a plain instance, and the derived classes pass their common
 * arguments up through the full constructor.
 */
using System;
using System.Collections.Generic;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public class QualityCheckInfo
    {
        internal QualityCheckInfo()
        {
        }

        /// <summary>
        /// media is stored as given and exposed as IEnumerable, not copied.
        /// </summary>
        internal QualityCheckInfo(Guid guid, DateTime creationDate, string description, bool isDeleted,
            IReadOnlyCollection<MediaInfo> media, int? interval, QualityCheckStandard standard,
            string comment)
        {
            Guid = guid;
            CreationDate = creationDate;
            Description = description;
            IsDeleted = isDeleted;
            Media = media;
            Interval = interval;
            Standard = standard;
            Comment = comment;
        }

        public Guid Guid { get; set; }

        public DateTime CreationDate { get; set; }

        public string Description { get; set; }

        public IEnumerable<MediaInfo> Media { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// Null means the check has no interval.
        /// </summary>
        public int? Interval { get; set; }

        public QualityCheckStandard Standard { get; set; }

        public string Comment { get; set; }
    }
}
