/*
 * Flattens one quality check, its hardware set and its device into a single object, so a list can
 * show the device name, location and set details without walking the object graph. Media appear
 * only as Guids, not as MediaInfo objects.
 */
using System;
using System.Collections.Generic;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public sealed class QualityCheckSummary
    {
        /// <summary>
        /// Takes fifteen values in a fixed order with several neighbouring strings and Guids, so
        /// swapping hardwareSetName, deviceLocation or deviceName still compiles.
        /// </summary>
        public QualityCheckSummary(Guid guid, DateTime creationDate, string description, IEnumerable<Guid> mediaGuids, bool isDeleted, int? interval, QualityCheckStandard standard, Guid? acceptanceTestGuid, Guid deviceGuid, Guid hardwareSetGuid, string hardwareSetName, string deviceLocation, string deviceName, string comment, int? hardwareSetType)
        {
            Guid = guid;
            CreationDate = creationDate;
            Description = description;
            MediaGuids = mediaGuids;
            IsDeleted = isDeleted;
            Interval = interval;
            Standard = standard;
            AcceptanceTestGuid = acceptanceTestGuid;
            DeviceGuid = deviceGuid;
            HardwareSetGuid = hardwareSetGuid;
            HardwareSetName = hardwareSetName;
            DeviceLocation = deviceLocation;
            DeviceName = deviceName;
            Comment = comment;
            HardwareSetType = hardwareSetType;
        }

        public Guid Guid { get; set; }
        public DateTime CreationDate { get; set; }
        public string Description { get; set; }
        public IEnumerable<Guid> MediaGuids { get; set; }
        public bool IsDeleted { get; set; }
        public int? Interval { get; set; }
        public QualityCheckStandard Standard { get; set; }
        /// <summary>
        /// Nullable, unlike DeviceGuid and HardwareSetGuid, which always hold a value, possibly
        /// Guid.Empty.
        /// </summary>
        public Guid? AcceptanceTestGuid { get; set; }
        public Guid DeviceGuid { get; set; }
        public Guid HardwareSetGuid { get; set; }
        public string HardwareSetName { get; set; }
        public string DeviceLocation { get; set; }
        public string DeviceName { get; set; }
        public string Comment { get; set; }
        public int? HardwareSetType { get; set; }
    }
}
