/*
 * A hardware component with identity, name, serial number, type, flags and the hardware sets that
 * hold it. NameSerialNumberComparer offers equality on name and serial number only, ignoring Guid
 * and the other fields, for use in sets, dictionaries or Distinct.
 */
using System;
using System.Collections.Generic;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public sealed class HardwareComponentInfo
    {
        /// <summary>
        /// One shared comparer instance, created once for the type.
        /// </summary>
        public static IEqualityComparer<HardwareComponentInfo> NameSerialNumberComparer { get; } =
            new NameSerialNumberEqualityComparer();

        public HardwareComponentInfo()
        {
        }

        public HardwareComponentInfo(Guid guid, string name, string serialNumber, string componentType, bool isDeleted, bool isActive,
            IEnumerable<HardwareSetInfo> hardwareSets)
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

        public IEnumerable<HardwareSetInfo> HardwareSets { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsActive { get; set; }

        public override string ToString()
        {
            return $"[GUID: {Guid}, Name: {Name}, SerialNumber: {SerialNumber}]";
        }

        private sealed class NameSerialNumberEqualityComparer : IEqualityComparer<HardwareComponentInfo>
        {
            public bool Equals(HardwareComponentInfo x, HardwareComponentInfo y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (ReferenceEquals(x, null)) return false;
                if (ReferenceEquals(y, null)) return false;
                if (x.GetType() != y.GetType()) return false;
                // Comparison is case-sensitive, and two null names or two null serials match.
                return string.Equals(x.Name, y.Name) && string.Equals(x.SerialNumber, y.SerialNumber);
            }

            /// <summary>
            /// Multiplies the name hash by 397 and XORs it with the serial hash, with a null field
            /// counting as 0, so two components that Equals calls equal get the same hash. For
            /// example, null name and null serial give 0. The argument itself must not be null.
            /// </summary>
            public int GetHashCode(HardwareComponentInfo obj)
            {
                return ((obj.Name != null ? obj.Name.GetHashCode() : 0) * 397) ^
                       (obj.SerialNumber != null ? obj.SerialNumber.GetHashCode() : 0);
            }
        }
    }
}
