/*
 * Carries a device's name, model, Guid identifier and optional revision as a mutable record.
 * Values come in through the four-argument constructor or the setters and are returned unchanged,
 * with no validation or null checks.
 */
using System;

namespace App.Devices
{
    public class DeviceInfo2
    {
        private string name;
        private string model;
        private Guid device;
        /// <summary>
        /// Nullable, so a missing revision (null) stays distinct from a revision of 0.
        /// </summary>
        private int? revision;

        /// <summary>
        /// Leaves name, model and revision null until they are set.
        /// </summary>
        public DeviceInfo2()
        {
        }

        public DeviceInfo2(string name, string model, Guid device, int? revision)
        {
            this.name = name;
            this.model = model;
            this.device = device;
            this.revision = revision;
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string Model
        {
            get
            {
                return model;
            }
            set
            {
                model = value;
            }
        }

        public Guid Device
        {
            get
            {
                return device;
            }
            set
            {
                device = value;
            }
        }

        public int? Revision
        {
            get
            {
                return revision;
            }
            set
            {
                revision = value;
            }
        }
    }
}
