/*
 * Inverse of the enum-to-visibility rule: the element is hidden while the bound value equals the
 * parameter and visible otherwise, and writing back works the same way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.Converters
{
    internal class InvertedEnumToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(parameter) ? Visibility.Hidden : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing leaves the source property unchanged when the target value is not
            // true.
            return value.Equals(true) ? parameter : Binding.DoNothing;
        }
    }
}
