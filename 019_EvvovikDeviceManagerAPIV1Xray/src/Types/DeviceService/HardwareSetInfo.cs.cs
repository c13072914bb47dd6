/*
 * A hardware set that links up to its Device and down to its components and acceptance quality
 * checks, with an optional type and a UId string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public sealed class HardwareSetInfo
    {
        public HardwareSetInfo()
        {
        }

        public HardwareSetInfo(Guid guid, string name, bool isDeleted, bool isActive, DeviceInfo device,
            IEnumerable<HardwareComponentInfo> hardwareComponents,
            IEnumerable<AcceptanceQualityCheckInfo> qualityChecks, HardwareSetType? hardwareSetType,
            string hardwareSetUId)
        {
            Guid = guid;
            Name = name;
            IsDeleted = isDeleted;
            IsActive = isActive;
            Device = device;
            HardwareComponents = hardwareComponents;
            QualityChecks = qualityChecks;
            HardwareSetType = hardwareSetType;
            HardwareSetUId = hardwareSetUId;
        }

        public Guid Guid { get; set; }

        public string Name { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// A back-reference to the owning device. ToString prints only its Guid, and prints nothing
        /// when Device is null.
        /// </summary>
        public DeviceInfo Device { get; set; }

        public IEnumerable<HardwareComponentInfo> HardwareComponents { get; set; }

        public IEnumerable<AcceptanceQualityCheckInfo> QualityChecks { get; set; }

        /// <summary>
        /// Null means no type was given.
        /// </summary>
        public HardwareSetType? HardwareSetType { get; set; }

        public string HardwareSetUId { get; set; }

        public bool IsActive { get; set; }

        public override string ToString()
        {
                // QualityChecks is counted, which enumerates it and gives empty text when it is
                // null. HardwareComponents is inserted as the sequence object itself, not as a
                // count.
                return
                $"{nameof(Guid)}: {Guid}, {nameof(Name)}: {Name}, {nameof(IsDeleted)}: {IsDeleted}, {nameof(Device)}: {Device?.Guid}, " +
                $"{nameof(HardwareComponents)}: {HardwareComponents}, {nameof(QualityChecks)}: {QualityChecks?.Count()}," +
                $" {nameof(HardwareSetType)}: {HardwareSetType}, {nameof(HardwareSetUId)}: {HardwareSetUId}, {nameof(IsActive)}: {IsActive}";
        }
    }
}
