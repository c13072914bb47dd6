/*
 * Base for acceptance and constancy checks, holding the fields both share: identity, creation
 * date, description, media, interval, standard and comment. It has no parameterless constructor,
 * so each subclass forwards all eight values through base(...).
 */
using System;
using System.Collections.Generic;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public class QualityCheckInfo
    {
        public QualityCheckInfo(Guid guid, DateTime creationDate, string description, bool isDeleted, IReadOnlyCollection<MediaInfo> media, int? interval, QualityCheckStandard standard, string comment)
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
        /// <summary>
        /// Filled from an IReadOnlyCollection in the constructor but exposed as IEnumerable, so the
        /// setter can store a lazy sequence.
        /// </summary>
        public IEnumerable<MediaInfo> Media { get; set; }
        public bool IsDeleted { get; set; }
        public int? Interval { get; set; }
        public QualityCheckStandard Standard { get; set; }
        public string Comment { get; set; }
    }
}
