/*
 * An acceptance quality check. It adds to the shared check data the hardware set it belongs to and
 * its constancy checks as Children.
 */
using System;
using System.Collections.Generic;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public sealed class AcceptanceQualityCheckInfo : QualityCheckInfo
    {
        public AcceptanceQualityCheckInfo()
        {
            
        }

        /// <summary>
        /// Children is stored as the given collection reference and exposed as IEnumerable, not
        /// copied.
        /// </summary>
        public AcceptanceQualityCheckInfo(Guid guid, DateTime creationDate, string description, bool isDeleted,
            HardwareSetInfo hardwareSet, IReadOnlyCollection<ConstancyQualityCheckInfo> children,
            IReadOnlyCollection<MediaInfo> media, int? interval, QualityCheckStandard standard, string comment) : base(
            guid, creationDate, description, isDeleted, media, interval, standard, comment)
        {
            HardwareSet = hardwareSet;
            Children = children;
        }

        public HardwareSetInfo HardwareSet { get; set; }

        public IEnumerable<ConstancyQualityCheckInfo> Children { get; set; }
    }
}
