using System;
using System.Xml.Serialization;

namespace Evvovik.DeviceManager.API.V1.Xray.Settings
{
    /// <summary>
    /// Represents a configurable Interval for a SettingType.
    /// For example, you can define an interval setting and display that setting to the user.
    /// </summary>
    public class IntervalSetting : IEquatable<IntervalSetting>
    {
        /// <summary>
        /// Creates an IntervalSetting. Requires a valid IntervalRegistration.
        /// </summary>
        /// <param name="intervalRegistration"></param>
        public IntervalSetting(IntervalRegistration intervalRegistration)
        {
            // Fails at construction, so an instance built this way always has a registration to
            // read defaults and the type key from.
            IntervalRegistration = intervalRegistration ?? throw new ArgumentNullException(nameof(intervalRegistration));
        }

        /// <summary>
        /// Creates an IntervalSetting without arguments. Required for serialization / deserialization
        /// Please use the overload with an IntervalRegistration instead.
        /// </summary>
        public IntervalSetting()
        {
            
        }

        /// <summary>
        /// The value of the interval. Use together with Unit.
        /// </summary>
        public int Value { get; set; }
        
        /// <summary>
        /// The Unit of the interval. For example: IntervalSettingsUnit.Days
        /// </summary>
        public IntervalSettingsUnit Unit { get; set; }

        /// <summary>
        /// The Interval definition,
        /// </summary>
        public IntervalRegistration IntervalRegistration { get; set; }

        /// <summary>
        /// Gets the type key of the registered interval. Can be used to retrieve the IntervalRegistration
        /// from the IConstancyIntervalSettingsService.
        /// </summary>
        [XmlIgnore]
        public Guid TypeKey => IntervalRegistration?.TypeKey ?? Guid.Empty;

        /// <summary>
        /// Sets the interval to the defined default value.
        /// </summary>
        public void SetToDefaultValue()
        {
            // Without a registration, Value and Unit keep their current values and no exception is
            // raised.
            if (IntervalRegistration != null)
            {
                Value = IntervalRegistration.DefaultValue;
                Unit = IntervalRegistration.DefaultUnit;
            }
        }



        /// <summary>
        /// Takes the current Value and Unit and subtracts the value
        /// from the specified Date.
        /// </summary>
        /// <param name="datetime">The starting date for the subtraction.</param>
        /// <returns>The calculated date.</returns>
        public DateTime SubstractIntervalFrom(DateTime datetime)
        {
            // Value is used unchanged. Zero returns the input date, and a negative Value moves the
            // date forward.
            switch (Unit)
            {
                case IntervalSettingsUnit.Days:
                    return datetime.AddDays(Value * -1);
                case IntervalSettingsUnit.Months:
                    // AddMonths clamps to the last valid day. For example, 1 month back from 31
                    // March gives the last day of February.
                    return datetime.AddMonths(Value * -1);
                default:
                    // Thrown for any Unit value outside Days and Months, for example an unknown
                    // number read from serialized data.
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        /// <summary>
        /// Identity is the registration's type key only. Value and Unit are ignored, and two
        /// settings without a registration are equal because both keys are Guid.Empty.
        /// </summary>
        public bool Equals(IntervalSetting other)
        {
            if (other == null)
            {
                return false;
            }
            
            return TypeKey.Equals(other.TypeKey);
        }

        /// <summary>
        /// The null-conditional accesses keep this usable on instances created by the parameterless
        /// constructor before a registration is assigned.
        /// </summary>
        public override string ToString()
        {
            return $"{IntervalRegistration?.DisplayName} | Default: {IntervalRegistration?.DefaultValue} | Value: {Value} | Unit: {Unit}";
        }
    }
}
