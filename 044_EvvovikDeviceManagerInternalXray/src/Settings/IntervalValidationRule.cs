/*
 * Validates interval text typed into a settings field, choosing the allowed range from the unit
 * that a bound IntervalSettingsUnitWrapper supplies. The instance Validate reads the current unit
 * from the wrapper and hands off to the static Validate, which sends Days input to a 1–3650 check
 * and Months input to a 1–120 check. Each check returns a pass/fail flag plus a localized message
 * naming the maximum, and the result is wrapped in a ValidationResult.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Evvovik.DeviceManager.API.V1.Xray.Settings;
using Evvovik.DeviceManager.XrayModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.XrayModule.Settings
{
  public class IntervalValidationRule : ValidationRule
  {
    #region Public Overrides

    /// <summary>
    /// Must be set before validation runs, because Validate dereferences it to read the unit.
    /// </summary>
    public IntervalSettingsUnitWrapper IntervalSettingsUnitWrapper { get; set; }

    /// <param name="value">The object, in this implementation a string</param>
    /// <param name="cultureInfo">The culture info</param>
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
      // The cultureInfo argument is not passed on, so the number is parsed with the current thread
      // culture.
      return Validate(value, IntervalSettingsUnitWrapper.IntervalSettingsUnit);
    }

    #endregion

    #region Validation methods

    public static ValidationResult Validate(object value, IntervalSettingsUnit unit)
    {
      // Is a string...
      string valueString = value as string;
      bool isValid = false;
      string message = string.Empty;

      // A unit other than Days or Months matches neither case, leaving the result invalid with an
      // empty message.
      switch(unit)
      {
        case IntervalSettingsUnit.Days:
          isValid = ValidateDayInterval(valueString, out message);
          break;
        case IntervalSettingsUnit.Months:
          isValid = ValidateMonthInterval(valueString, out message);
          break;
      }

      return new ValidationResult(isValid, message);
    }

    private static bool ValidateDayInterval(string valueString, out string message)
    {
      bool validationSuccess = false;
      message = null;
      int max = 3650;

      if (!string.IsNullOrWhiteSpace(valueString))
      {
        try
        {
          // Parsing as ushort makes negative text, or values above 65535 such as "70000", throw
          // and land in the catch; "4000" parses but fails the range test below.
          ushort number = ushort.Parse(valueString);

          // Zero is rejected, so "0" fails while "3650" passes and "3651" fails.
          if (number > 0 && number <= max)
          {
            validationSuccess = true;
          }
        }
        catch
        {
          validationSuccess = false;
        }
      }

      if (!validationSuccess)
      {
        // The maximum is formatted into the resource text, so the message shows the limit that was
        // applied.
        message = string.Format(Resources.IntervalSettingsUnitDaysValidationInvalid, max);
      }

      return validationSuccess;
    }

    private static bool ValidateMonthInterval(string valueString, out string message)
    {
      bool validationSuccess = false;
      message = null;
      int max = 120;

      if (!string.IsNullOrWhiteSpace(valueString))
      {
        try
        {
          // Same parsing as the day check, only with a limit of 120: "120" passes, "121" fails.
          ushort number = ushort.Parse(valueString);

          if (number > 0 && number <= max)
          {
            validationSuccess = true;
          }
        }
        catch
        {
          validationSuccess = false;
        }
      }

      if (!validationSuccess)
      {
        message = string.Format(Resources.IntervalSettingsUnitMonthsValidationInvalid, max);
      }

      return validationSuccess;
    }

    #endregion
  }

  /// <summary>
  /// Being a DependencyObject lets a binding supply the unit, which the rule itself cannot receive
  /// because a ValidationRule is not a DependencyObject.
  /// </summary>
  public class IntervalSettingsUnitWrapper : DependencyObject
  {
    public static readonly DependencyProperty IntervalSettingsUnitProperty =
      DependencyProperty.Register(nameof(IntervalSettingsUnit), typeof(IntervalSettingsUnit),
        typeof(IntervalSettingsUnitWrapper), new FrameworkPropertyMetadata(default(IntervalSettingsUnit)));

    public IntervalSettingsUnit IntervalSettingsUnit
    {
      get { return (IntervalSettingsUnit)GetValue(IntervalSettingsUnitProperty); }
      set { SetValue(IntervalSettingsUnitProperty, value); }
    }
  }
}
