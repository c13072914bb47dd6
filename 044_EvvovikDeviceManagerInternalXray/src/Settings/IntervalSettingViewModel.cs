/*
 * Holds one editable interval setting, a number and a unit, for a settings view, and validates the
 * number against the unit currently chosen. Value carries a data-annotation rule that calls
 * ValidateInterval, which hands the value and the view model's Unit to IntervalValidationRule.
 * Because the outcome depends on Unit, changing Unit re-runs validation on Value. The Default
 * properties and SetToDefaultValue restore the initial state.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Evvovik.DeviceManager.Common.Tools.Data;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.API.V1.Xray.Settings;
using System;

namespace Evvovik.DeviceManager.Internal.XrayModule.Settings
{
    public class IntervalSettingViewModel : ValidatableBase
    {
        private int _value;
        private IntervalSettingsUnit _unit;

        [CustomValidation(typeof(IntervalSettingViewModel), nameof(ValidateInterval))]
        public int Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public IntervalSettingsUnit Unit
        {
            get => _unit;
            set
            {
                if (SetProperty(ref _unit, value))
                {
                    // Value is revalidated here because whether it passes depends on the unit, so
                    // a number that is valid for one unit may fail for another.
                    ValidateProperty(Value, nameof(Value));
                }
            }
        }

        public static System.ComponentModel.DataAnnotations.ValidationResult ValidateInterval(object value, ValidationContext context)
        {
            // Starts as a failure, so a context whose ObjectInstance is not this view model yields
            // an error instead of success.
            var result = new System.ComponentModel.DataAnnotations.ValidationResult("ObjectInstance is null");
            if (context.ObjectInstance is IntervalSettingViewModel viewModel)
            {
                var validationResult = IntervalValidationRule.Validate(value.ToString(), viewModel.Unit);
                if (validationResult.IsValid)
                {
                    result = System.ComponentModel.DataAnnotations.ValidationResult.Success;
                }
                else
                {
                    // The rule's ErrorContent becomes the message, and the error is tied to the
                    // Value member so it is reported against that field.
                    result = new System.ComponentModel.DataAnnotations.ValidationResult(validationResult.ErrorContent.ToString(), new [] { nameof(Value) });
                }
            }
           
            return result;
        }

        public List<ViewItem<IntervalSettingsUnit>> AvailableUnits { get; internal set; }
        public string DefaultUnitDescription { get; set; }
        public IntervalSettingsUnit DefaultUnit { get; set; }
        public int DefaultValue { get; set; }

        public string DisplayName { get; set; }
        public Guid TypeKey { get; set; }

        /// <summary>
        /// Value is set before Unit; changing Unit revalidates Value against the new Unit.
        /// </summary>
        public void SetToDefaultValue()
        {
            Value = DefaultValue;
            Unit = DefaultUnit;
        }
    }
}
