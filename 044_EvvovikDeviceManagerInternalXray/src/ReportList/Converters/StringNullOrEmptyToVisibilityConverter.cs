using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList.Converters
{
    /// <summary>
    /// The StringNullOrEmptyToVisibilityConverter
    /// </summary>
    [ValueConversion(typeof(string), typeof(Visibility))]
    public class StringNullOrEmptyToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the unset value is skipped; null is treated like an empty string and collapses
            // the element.
            if (value == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            };

            Visibility visibility = Visibility.Collapsed;
            // The cast throws if the bound value is a non-string object, so bind only string
            // properties.
            if (value != null && !string.IsNullOrEmpty((string)value))
            {
                visibility = Visibility.Visible;
            }
            return visibility;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; nothing is written back to the source.
            return Binding.DoNothing;
        }
    }
}
