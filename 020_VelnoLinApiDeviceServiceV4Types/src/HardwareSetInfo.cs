/*
 * Carries a hardware set with its device, its components and its acceptance checks, linking
 * DeviceInfo, HardwareComponentInfo and AcceptanceQualityCheckInfo into one object graph. The
 * empty constructor leaves every reference null, Guid empty, both flags false and HardwareSetType
 * null.
 */
using System;
using System.Collections.Generic;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public sealed class HardwareSetInfo
    {
        public HardwareSetInfo()
        {

        }

        public HardwareSetInfo(Guid guid, string name, bool isDeleted, bool isActive, DeviceInfo device, IEnumerable<HardwareComponentInfo> hardwareComponents, IEnumerable<AcceptanceQualityCheckInfo> qualityChecks, int? hardwareSetType, string hardwareSetUId)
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
        public DeviceInfo Device { get; set; }
        public IEnumerable<HardwareComponentInfo> HardwareComponents { get; set; }
        public IEnumerable<AcceptanceQualityCheckInfo> QualityChecks { get; set; }
        /// <summary>
        /// Nullable, so "no value" is kept apart from zero.
        /// </summary>
        public int? HardwareSetType { get; set; }
        /// <summary>
        /// A string identifier held apart from Guid, matching the parameter taken by
        /// TryGetHardwareSetByUid.
        /// </summary>
        public string HardwareSetUId { get; set; }
        public bool IsActive { get; set; }
    }
}
