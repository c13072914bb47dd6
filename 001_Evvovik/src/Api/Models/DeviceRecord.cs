/*
 * Holds one device's state as a mutable record. Most values sit in private fields behind paired
 * Get and Set methods, and Device is an auto-property. The full constructor fills every value at
 * once. The parameterless one leaves the defaults (Guid.Empty, nulls and false) for later setters.
 * Nothing is validated or transformed.
 */
using System;
using System.Collections.Generic;
using DeviceGroups;
using DeviceModels;
using DeviceProfiles;

namespace Api.Models
{
    public sealed class DeviceRecord
    {
        private Guid id;
        private string name;
        private bool isActive;
        /// <summary>
        /// Stored by reference, not copied: the getter returns the same sequence the setter or
        /// constructor received. If that sequence is a deferred query, it is re-evaluated on each
        /// enumeration.
        /// </summary>
        private IEnumerable<DeviceProfile> tags;
        private IEnumerable<DeviceGroup> alerts;
        /// <summary>
        /// Nullable, so null (no score) stays distinct from 0.
        /// </summary>
        private int? score;
        private string description;
        private bool isVisible;

        public DeviceRecord()
        {
        }

        /// <summary>
        /// Argument order differs from field order: isVisible comes fourth, right after isActive,
        /// and device fifth, so positional callers must follow this list.
        /// </summary>
        public DeviceRecord(Guid id, string name, bool isActive, bool isVisible, DeviceInfo2 device, IEnumerable<DeviceProfile> tags, IEnumerable<DeviceGroup> alerts, int? score, string description)
        {
            this.id = id;
            this.name = name;
            this.isActive = isActive;
            this.isVisible = isVisible;
            Device = device;
            this.tags = tags;
            this.alerts = alerts;
            this.score = score;
            this.description = description;
        }

        public Guid GetId()
        {
            return id;
        }

        public void SetId(Guid value)
        {
            id = value;
        }

        public string GetName()
        {
            return name;
        }

        public void SetName(string value)
        {
            name = value;
        }

        public bool GetIsActive()
        {
            return isActive;
        }

        public void SetIsActive(bool value)
        {
            isActive = value;
        }

        public DeviceInfo2 Device { get; set; }

        public IEnumerable<DeviceProfile> GetTags()
        {
            return tags;
        }

        public void SetTags(IEnumerable<DeviceProfile> value)
        {
            tags = value;
        }

        public IEnumerable<DeviceGroup> GetAlerts()
        {
            return alerts;
        }

        public void SetAlerts(IEnumerable<DeviceGroup> value)
        {
            alerts = value;
        }

        public int? GetScore()
        {
            return score;
        }

        public void SetScore(int? value)
        {
            score = value;
        }

        public string GetDescription()
        {
            return description;
        }

        public void SetDescription(string value)
        {
            description = value;
        }

        public bool GetIsVisible()
        {
            return isVisible;
        }

        public void SetIsVisible(bool value)
        {
            isVisible = value;
        }
    }
}
