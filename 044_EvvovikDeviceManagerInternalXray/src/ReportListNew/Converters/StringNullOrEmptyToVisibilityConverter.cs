/*
 * Shows an element only when its bound string has content: null and empty give Collapsed, and any
 * other string gives Visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew.Converters
{

	[ValueConversion(typeof(String), typeof(Visibility))]
	public class StringNullOrEmptyToVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == System.Windows.DependencyProperty.UnsetValue)
			{
				return Binding.DoNothing;
			}

			Visibility visibility = Visibility.Collapsed;
			// The string cast throws InvalidCastException for a non-null value that is not a
			// string, and text made only of whitespace counts as content.
			if (value != null && !string.IsNullOrEmpty((string)value))
			{
				visibility = Visibility.Visible;
			}

			return visibility;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}
