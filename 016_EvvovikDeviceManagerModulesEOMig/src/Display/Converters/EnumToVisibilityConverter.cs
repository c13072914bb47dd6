/*
 * Shows an element only while the bound value equals the converter parameter. When writing back, a
 * true target value returns the parameter and anything else leaves the source untouched.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.Converters
{
    public class EnumToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A parameter of another type, such as a plain string, never equals an enum value, so
            // the element stays hidden.
            return value.Equals(parameter) ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(true) ? parameter : Binding.DoNothing;
        }
    }
}
