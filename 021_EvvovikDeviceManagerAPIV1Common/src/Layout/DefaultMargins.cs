namespace Evvovik.DeviceManager.API.V1.Common.Layout
{
    using System.Windows;


    /// <summary>
    /// Predefined Margins to be used on the lowest GUI layer.
    /// </summary>
    public static class DefaultMargins
    {
        /// <summary>
        /// Left Margin.
        /// </summary>
        public static double Left = 30;

        /// <summary>
        /// Top margin.
        /// </summary>
        public static double Top = 20;

        /// <summary>
        /// Right margin.
        /// </summary>
        public static double Right = 30;

        /// <summary>
        /// Bottom margin.
        /// </summary>
        public static double Bottom = 20;

        /// <summary>
        /// Default Margin.
        /// </summary>
        public static Thickness DefaultMargin = new Thickness(Left, Top, Right, Bottom);
    }
}
