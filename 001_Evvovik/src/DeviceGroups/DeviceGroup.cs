/*
 * Represents a device group as a report entry that also holds a parent device record and its
 * members. The constructor passes the shared report fields to the base class and keeps both extra
 * references, which the get and set pairs read or replace.
 */
using System;
using System.Collections.Generic;
using Api.Models;
using App.Common;
using App.Reports;
using GroupMembers;
using Telemetry;

namespace DeviceGroups
{
    public sealed class DeviceGroup : Report
    {
        private DeviceRecord parentNode;
        private IEnumerable<GroupMember> members;

        public DeviceGroup(Guid id, DateTime timestamp, string name, bool isEnabled, DeviceRecord parentNode,
            IReadOnlyCollection<GroupMember> members, IReadOnlyCollection<TelemetryReading> readings, int? sequence,
            Tag tag, string description)
            : base(id, timestamp, name, isEnabled, readings, sequence, tag, description)
        {
            this.parentNode = parentNode;
            this.members = members;
        }

        public DeviceRecord GetParentNode() => parentNode;
        public void SetParentNode(DeviceRecord value) => parentNode = value;
        public IEnumerable<GroupMember> GetMembers() => members;
        /// <summary>
        /// Unlike the constructor, this accepts any sequence, including a lazy one.
        /// </summary>
        public void SetMembers(IEnumerable<GroupMember> value) => members = value;
    }
}
