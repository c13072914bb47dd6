/*
 * Holds a device with its hardware sets. Identity, type and both state flags are fixed once the
 * constructor runs, while Name and Location stay writable.
 */
using System;
using System.Collections.Generic;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public sealed class DeviceInfo
    {
        public DeviceInfo(Guid guid, string deviceUid, string deviceType, bool isDeleted, bool isActive, IEnumerable<HardwareSetInfo> hardwareSets, string name, string location)
        {
            Guid = guid;
            DeviceUid = deviceUid;
            DeviceType = deviceType;
            IsDeleted = isDeleted;
            IsActive = isActive;
            HardwareSets = hardwareSets;
            Name = name;
            Location = location;
        }

        public Guid Guid { get; private set; }
        public string DeviceUid { get; private set; }
        public string DeviceType { get; private set; }

        /// <summary>
        /// HardwareSetInfo has a Device property of this type, so the two can reference each other,
        /// and a recursive walk over both must stop on revisits.
        /// </summary>
        public IEnumerable<HardwareSetInfo> HardwareSets { get; private set; }

        public bool IsDeleted { get; private set; }
        public bool IsActive { get; private set; }
        public string Name { get; set; }
        public string Location { get; set; }
    }
}
