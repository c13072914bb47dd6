using System.Windows.Media;

namespace Evvovik.DeviceManager.Base.TopBar
{
    /// <summary>
    /// Brushes of the shell's top bar and window shadow.
    /// </summary>
    public static class TopBarProperties
    {
        public static Brush Background { get; } = Freeze(new SolidColorBrush(Color.FromRgb(0xF4, 0xF5, 0xF7)));

        public static Brush ShadowColor { get; } = Freeze(new SolidColorBrush(Color.FromArgb(0x40, 0x00, 0x00, 0x00)));

        public static Brush ShadowInactiveColor { get; } = Freeze(new SolidColorBrush(Color.FromArgb(0x20, 0x00, 0x00, 0x00)));

        private static Brush Freeze(Brush brush)
        {
            brush.Freeze();
            return brush;
        }
    }
}
