/*
 * A constancy quality check that refers back to its acceptance check through Parent, the other
 * side of that check's Children.
 */
using System;
using System.Collections.Generic;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public sealed class ConstancyQualityCheckInfo : QualityCheckInfo
    {
        public ConstancyQualityCheckInfo()
        {
        }

        public ConstancyQualityCheckInfo(Guid guid, DateTime creationDate, string description, bool isDeleted,
            AcceptanceQualityCheckInfo parent, IReadOnlyCollection<MediaInfo> media, int? interval,
            QualityCheckStandard standard, string comment) : base(guid, creationDate, description, isDeleted, media,
            interval, standard, comment)
        {
            Parent = parent;
        }

        /// <summary>
        /// Parent and the parent's Children are separate references, so setting one does not update
        /// the other.
        /// </summary>
        public AcceptanceQualityCheckInfo Parent { get; set; }
    }
}
