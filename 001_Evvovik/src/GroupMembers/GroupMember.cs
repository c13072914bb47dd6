/*
 * Models one member of a device group as a report entry with a back-reference to its group, set in
 * the constructor or through SetGroup.
 */
using System;
using System.Collections.Generic;
using App.Common;
using App.Reports;
using DeviceGroups;
using Telemetry;

namespace GroupMembers
{
    public sealed class GroupMember : Report
    {
        private DeviceGroup group;

        public GroupMember(Guid id, DateTime timestamp, string name, bool isEnabled, DeviceGroup group,
            IReadOnlyCollection<TelemetryReading> readings, int? sequence, Tag tag, string description)
            : base(id, timestamp, name, isEnabled, readings, sequence, tag, description)
        {
            this.group = group;
        }

        public DeviceGroup GetGroup() => group;
        /// <summary>
        /// This only reassigns the field, and the group's own member list is not updated.
        /// </summary>
        public void SetGroup(DeviceGroup value) => group = value;
    }
}
