/*
 * Describes a quality check tied to one acceptance check through Parent, passing the shared fields
 * on to QualityCheckInfo.
 */
using System;
using System.Collections.Generic;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public sealed class ConstancyQualityCheckInfo : QualityCheckInfo
    {
        public ConstancyQualityCheckInfo(Guid guid, DateTime creationDate, string description, bool isDeleted, AcceptanceQualityCheckInfo parent, IReadOnlyCollection<MediaInfo> media, int? interval, QualityCheckStandard standard, string comment) : base(guid, creationDate, description, isDeleted, media, interval, standard, comment)
        {
            Parent = parent;
        }

        /// <summary>
        /// Points at the acceptance type, whose Children holds this type; code that follows both
        /// links should track the objects it has visited.
        /// </summary>
        public AcceptanceQualityCheckInfo Parent { get; set; }
    }
}
