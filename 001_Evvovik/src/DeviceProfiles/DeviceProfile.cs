/*
 * Describes a device profile by id, name, vendor, model, tag records and active and visible flags,
 * each with a getter and setter. It can be filled in one call through the full constructor or
 * field by field after the empty one.
 */
using System;
using System.Collections.Generic;
using Api.Models;

namespace DeviceProfiles
{
    public sealed class DeviceProfile
    {
        private Guid profileId;
        private string profileName;
        private string vendor;
        private string model;
        private IEnumerable<DeviceRecord> tags;
        private bool isActive;
        private bool isVisible;

        /// <summary>
        /// Leaves every field at its default until a setter runs: Guid.Empty for the id, null for
        /// the strings and tags, and false for both flags.
        /// </summary>
        public DeviceProfile()
        {
        }

        /// <summary>
        /// The two flags come before the tags here, unlike the field order, so positional calls
        /// must follow this signature.
        /// </summary>
        public DeviceProfile(Guid profileId, string profileName, string vendor, string model, bool isActive, bool isVisible,
            IEnumerable<DeviceRecord> tags)
        {
            this.profileId = profileId;
            this.profileName = profileName;
            this.vendor = vendor;
            this.model = model;
            this.isActive = isActive;
            this.isVisible = isVisible;
            this.tags = tags;
        }

        public Guid GetProfileId() => profileId;
        public void SetProfileId(Guid value) => profileId = value;
        public string GetProfileName() => profileName;
        public void SetProfileName(string value) => profileName = value;
        public string GetVendor() => vendor;
        public void SetVendor(string value) => vendor = value;
        public string GetModel() => model;
        public void SetModel(string value) => model = value;
        public IEnumerable<DeviceRecord> GetTags() => tags;
        public void SetTags(IEnumerable<DeviceRecord> value) => tags = value;
        public bool GetIsActive() => isActive;
        public void SetIsActive(bool value) => isActive = value;
        public bool GetIsVisible() => isVisible;
        public void SetIsVisible(bool value) => isVisible = value;
    }
}
