/*
 * Carries a hardware component and the hardware sets it belongs to, with every property writable.
 * The empty constructor leaves the strings and HardwareSets null, Guid empty and both flags false.
 */
using System;
using System.Collections.Generic;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public sealed class HardwareComponentInfo
    {
        public HardwareComponentInfo()
        {

        }

        public HardwareComponentInfo(Guid guid, string name, string serialNumber, string componentType, bool isDeleted, bool isActive, IEnumerable<HardwareSetInfo> hardwareSets)
        {
            Guid = guid;
            Name = name;
            SerialNumber = serialNumber;
            ComponentType = componentType;
            IsDeleted = isDeleted;
            IsActive = isActive;
            HardwareSets = hardwareSets;
        }

        public Guid Guid { get; set; }
        public string Name { get; set; }
        public string SerialNumber { get; set; }
        public string ComponentType { get; set; }
        /// <summary>
        /// HardwareSetInfo lists components back through HardwareComponents, so these links can
        /// form cycles.
        /// </summary>
        public IEnumerable<HardwareSetInfo> HardwareSets { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsActive { get; set; }
    }
}
