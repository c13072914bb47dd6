using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Evvovik.DeviceManager.Internal.XrayModule.ReportExport;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList.Converters
{
    /// <summary>
    /// The ExportStateToVisibilityConverter
    /// </summary>
    [ValueConversion(typeof(ExportStatus), typeof(Visibility))]
    public class ExportStateToVisibilityConverter : IValueConverter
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
            // Anything that is not an ExportStatus leaves the target untouched instead of hiding
            // it, so a transient null or unset value during binding does not flicker the element.
            if (value == null || value == DependencyProperty.UnsetValue || !(value is ExportStatus))
            {
                return Binding.DoNothing;
            }
            Visibility result = Visibility.Collapsed;
            // The parameter names the status that shows the element, parsed case-insensitively; a
            // missing or unparsable parameter always yields Collapsed.
            if (parameter != null && Enum.TryParse(parameter.ToString(), true, out ExportStatus procssingMode) && (ExportStatus)value == procssingMode)
            {
                result = Visibility.Visible;
            }
            return result;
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
            // One-way only; returning DoNothing keeps a two-way binding from writing anything
            // back.
            return Binding.DoNothing;
        }
    }
}
