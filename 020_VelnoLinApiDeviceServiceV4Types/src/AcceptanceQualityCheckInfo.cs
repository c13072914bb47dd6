/*
 * Describes a quality check tied to one hardware set that groups constancy checks beneath it. It
 * adds those two links to the shared fields held by QualityCheckInfo.
 */
using System;
using System.Collections.Generic;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public sealed class AcceptanceQualityCheckInfo : QualityCheckInfo
    {
        public AcceptanceQualityCheckInfo(Guid guid, DateTime creationDate, string description, bool isDeleted, HardwareSetInfo hardwareSet, IReadOnlyCollection<ConstancyQualityCheckInfo> children, IReadOnlyCollection<MediaInfo> media, int? interval, QualityCheckStandard standard, string comment) : base(guid, creationDate, description, isDeleted, media, interval, standard, comment)
        {
            HardwareSet = hardwareSet;
            Children = children;
        }

        public HardwareSetInfo HardwareSet { get; set; }
        /// <summary>
        /// Filled from a read-only collection in the constructor, but typed as a settable
        /// IEnumerable, so callers may replace it with any sequence.
        /// </summary>
        public IEnumerable<ConstancyQualityCheckInfo> Children { get; set; }
    }
}
