/*
 * A flattened view of one quality check. Media is reduced to Guids, the device and hardware set
 * are given by Guid with their names and location copied in, and the acceptance check is given by
 * a nullable Guid.
 */
using System;
using System.Collections.Generic;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public sealed class QualityCheckSummary
    {
        
        public QualityCheckSummary()
        {
        }

        public QualityCheckSummary(Guid guid, DateTime creationDate, string description, IEnumerable<Guid> mediaGuids, bool isDeleted, int? interval,
            QualityCheckStandard standard, Guid? acceptanceTestGuid,
            Guid deviceGuid, Guid hardwareSetGuid,
            string hardwareSetName, string deviceLocation,
            string deviceName, string comment, HardwareSetType? hardwareSetType)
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
        /// Nullable, unlike DeviceGuid and HardwareSetGuid, which always hold a value.
        /// </summary>
        public Guid? AcceptanceTestGuid { get; set; }

        public Guid DeviceGuid { get; set; }

        public Guid HardwareSetGuid { get; set; }

        public string HardwareSetName { get; set; }

        public string DeviceLocation { get; set; }

        public string DeviceName { get; set; }

        public string Comment { get; set; }

        public HardwareSetType? HardwareSetType { get; set; }

        public override string ToString()
        {
            // Builds a location path, for example "guid | Lab>Unit 1>Set A | date". CreationDate
            // uses DateTime's default formatting, which depends on the current culture, and null
            // names print as empty text.
            return $"{Guid} | {DeviceLocation}>{DeviceName}>{HardwareSetName} | {CreationDate}";
        }
    }
}
