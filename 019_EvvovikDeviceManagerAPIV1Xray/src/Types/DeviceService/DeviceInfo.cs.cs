/*
 * A device record whose identity, type, flags and hardware sets are fixed at construction by
 * private setters. Only Name and Location can change later.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public sealed class DeviceInfo
    {
        /// <summary>
        /// Stores hardwareSets as the given sequence, not a copy, so later changes to it show
        /// through.
        /// </summary>
        public DeviceInfo(Guid guid, string deviceUid, string deviceType, bool isDeleted, bool isActive,
            IEnumerable<HardwareSetInfo> hardwareSets, string name, string location)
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

        public IEnumerable<HardwareSetInfo> HardwareSets { get; private set; }

        public bool IsDeleted { get; private set; }

        public bool IsActive { get; private set; }

        public string Name { get; set; }

        public string Location { get; set; }

        /// <summary>
        /// Count() walks HardwareSets each time, so HardwareSets must not be null here.
        /// </summary>
        public override string ToString()
        {
            return
                $"[{nameof(Guid)}: {Guid}, " +
                $"DeviceUid: {DeviceUid}, DeviceType: {DeviceType}," +
                $" {nameof(HardwareSets)}: {HardwareSets.Count()}," +
                $" {nameof(IsDeleted)}: {IsDeleted}," +
                $" {nameof(IsActive)}: {IsActive}," +
                $" Name: {Name}, Location: {Location}";
        }
    }
}
