/*
 * Sets the view model as DataContext before InitializeComponent, so bindings resolve against it as
 * the XAML loads. Also defines a converter that shows an element only when all its boolean inputs
 * are true.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Interactivity;
using Evvovik.DeviceManager.Common.Tools.Threading;

namespace Evvovik.DeviceManager.Internal.XrayModule.ConstancyTestsOverview
{
    /// <inheritdoc cref = "ConstancyTestsOverview" />
    public partial class ConstancyTestsOverview
    {
        public ConstancyTestsOverview(ConstancyTestOverviewViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
    /// <summary>
    /// Values that are not bool are skipped. An empty array or only true values give Visible. Any
    /// false gives Hidden, which keeps the element's layout space.
    /// </summary>
    internal class MultiBooleanToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var conversion = true;

            foreach (var booleanValue in values)
            {
                if (booleanValue is bool b)
                {
                    conversion = conversion && b;
                }
            }

            if (conversion)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Supports one-way bindings only.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();

        }
    }
}
