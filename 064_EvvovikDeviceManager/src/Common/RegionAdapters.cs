using System.Windows;

namespace Evvovik.DeviceManager.Common.Controls.Region
{
    /// <summary>
    /// Region host options set in XAML.
    /// </summary>
    public static class RegionAdapters
    {
        /// <summary>
        /// Marks a region host whose views stay in the region when they are deactivated.
        /// </summary>
        public static readonly DependencyProperty KeepAliveProperty = DependencyProperty.RegisterAttached(
            "KeepAlive", typeof(bool), typeof(RegionAdapters), new PropertyMetadata(false));

        public static bool GetKeepAlive(DependencyObject element) => (bool)element.GetValue(KeepAliveProperty);

        public static void SetKeepAlive(DependencyObject element, bool value) => element.SetValue(KeepAliveProperty, value);
    }
}
