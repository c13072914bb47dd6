/*
 * Maps an int interval value to a localized interval label for display, showing "-" for any value
 * that is not an int or does not map to the monthly or annual interval.
 */
using Evvovik.DeviceManager.API.V1.Xray;
using Evvovik.DeviceManager.XrayModule.Resources.Properties;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew.Converters
{
	[ValueConversion(typeof(int), typeof(String))]
	public class IntervalConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == System.Windows.DependencyProperty.UnsetValue)
			{
				return System.Windows.Data.Binding.DoNothing;
			}

			int constancyTestInterval;
			// Any non-int input, including null, shows "-" rather than throwing.
			if (value is int)
				constancyTestInterval = (int)value;
			else
				return "-";

			switch (ConvertToInterval(constancyTestInterval))
			{
				case ConstancyTestInterval.Monthly:
					return Resources.ConstancyTestIntervalMonthly;
				case ConstancyTestInterval.Annually:
					return Resources.ConstancyTestIntervalAnnually;
				default:
					return "-";
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Returning DoNothing means the bound source is never written back.
			return System.Windows.Data.Binding.DoNothing;
		}

		/// <summary>
		/// Enum.TryParse accepts any numeric string, so an int that names no defined member still
		/// parses, to that raw value. It then falls to the "-" default in Convert. The None branch
		/// only covers a parse that fails.
		/// </summary>
		static ConstancyTestInterval ConvertToInterval(int interval)
		{
			ConstancyTestInterval convertedInterval;
			if (Enum.TryParse<ConstancyTestInterval>(interval.ToString(), out convertedInterval))
				return convertedInterval;
			else
				return ConstancyTestInterval.None;
		}
	}
}
