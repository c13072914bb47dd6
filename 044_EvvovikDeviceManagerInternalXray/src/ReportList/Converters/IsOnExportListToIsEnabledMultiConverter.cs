using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList.Converters
{
    /// <summary>
    /// The IsOnExportListToIsEnabledMultiConverter
    /// </summary>
    public class IsOnExportListToIsEnabledMultiConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts the specified values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects exactly two values in order: the IsOnExportList flag, then the
            // ReportViewType of the item. Any other shape leaves the target unchanged.
            if (values == null || values == DependencyProperty.UnsetValue || values.Length != 2 ||
                !(values[0] is bool) || !(values[1] is ReportViewType))
            {
                return Binding.DoNothing;
            }

            bool isEnabled = true;
            bool isOnExportList = (bool)values[0];
            // Any view type other than Report or ExportReport keeps the default of enabled.
            if (values[1] != null && Enum.TryParse(values[1].ToString(), out ReportViewType reportViewType))
            {
                switch (reportViewType)
                {
                    case ReportViewType.Report:
                        {
                            // In the report list an item already queued for export is disabled so
                            // it cannot be selected or queued again.
                            isEnabled = !isOnExportList;
                            break;
                        }
                    // In the export list every item stays enabled, since that is where queued
                    // items are managed.
                    case ReportViewType.ExportReport:
                        {
                            isEnabled = true;
                            break;
                        }
                }
            }
            return isEnabled;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        /// <exception cref="System.NotImplementedException"></exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only used in one-way multi-bindings; a two-way binding would throw here.
            throw new NotImplementedException();
        }
    }
}
