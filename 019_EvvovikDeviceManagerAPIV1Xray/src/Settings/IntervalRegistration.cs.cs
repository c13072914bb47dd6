/*
 * Describes one interval type by its key, display name, default value and default unit. Equality
 * compares all four fields.
 */
using System;

namespace Evvovik.DeviceManager.API.V1.Xray.Settings
{
    public class IntervalRegistration : IEquatable<IntervalRegistration>
    {
        /// <summary>
        /// Lets code in this assembly create an empty instance and set its properties afterwards.
        /// </summary>
        internal IntervalRegistration()
        {
        }

        public IntervalRegistration(Guid typeKey, string displayName, int defaultValue,
            IntervalSettingsUnit defaultUnit)
        {
            TypeKey = typeKey;
            DisplayName = displayName;
            DefaultValue = defaultValue;
            DefaultUnit = defaultUnit;
        }

        public Guid TypeKey { get; set; }

        public string DisplayName { get; set; }

        public int DefaultValue { get; set; }

        public IntervalSettingsUnit DefaultUnit { get; set; }

        public override string ToString()
        {
            return $"{TypeKey} | {DisplayName} | Default value: {DefaultValue} | Default unit: {DefaultUnit}";
        }

        public bool Equals(IntervalRegistration other)
        {
            if (other == null)
            {
                return false;
            }

            // string.Equals compares names case-sensitively, and two null names count as equal.
            return TypeKey.Equals(other.TypeKey)
                   && string.Equals(DisplayName, other.DisplayName)
                   && DefaultValue == other.DefaultValue
                   && DefaultUnit == other.DefaultUnit;
        }
    }
}
