/*
 * Converts a bool into a grid row height for one-way bindings: true gives an Auto row sized to its
 * content, and false a zero-height row that collapses it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.Converters
{
    [ValueConversion(typeof(bool), typeof(GridLength))]
    public class BoolToGridRowHeightConverter : IValueConverter
    {
        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast unboxes directly, so a null or non-bool value throws.
            return ((bool)value) ? new GridLength(1, GridUnitType.Auto) : new GridLength(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
