using System.Windows;
using System.Windows.Input;

namespace Evvovik.DeviceManager.Infrastructure.Presentation
{
    /// <summary>
    /// Marks a window whose UI is open to automation clients.
    /// </summary>
    public static class UiAccessExtension
    {
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached(
            "IsEnabled", typeof(bool), typeof(UiAccessExtension), new PropertyMetadata(false));

        public static bool GetIsEnabled(DependencyObject element) => (bool)element.GetValue(IsEnabledProperty);

        public static void SetIsEnabled(DependencyObject element, bool value) => element.SetValue(IsEnabledProperty, value);
    }

    /// <summary>
    /// Resizing options of a window border column or row.
    /// </summary>
    public static class ResizingBorder
    {
        public static readonly DependencyProperty IsResizingEnabledProperty = DependencyProperty.RegisterAttached(
            "IsResizingEnabled", typeof(bool), typeof(ResizingBorder), new PropertyMetadata(true));

        public static readonly DependencyProperty ResizeBorderThicknessProperty = DependencyProperty.RegisterAttached(
            "ResizeBorderThickness", typeof(Thickness), typeof(ResizingBorder), new PropertyMetadata(default(Thickness)));

        public static bool GetIsResizingEnabled(DependencyObject element) => (bool)element.GetValue(IsResizingEnabledProperty);

        public static void SetIsResizingEnabled(DependencyObject element, bool value) => element.SetValue(IsResizingEnabledProperty, value);

        public static Thickness GetResizeBorderThickness(DependencyObject element) => (Thickness)element.GetValue(ResizeBorderThicknessProperty);

        public static void SetResizeBorderThickness(DependencyObject element, Thickness value) => element.SetValue(ResizeBorderThicknessProperty, value);
    }

    /// <summary>
    /// Makes an element the title bar of its window: dragging it moves the window and a double
    /// click toggles between maximized and normal.
    /// </summary>
    public static class TitleBarFor
    {
        public static readonly DependencyProperty TitleBarProperty = DependencyProperty.RegisterAttached(
            "TitleBar", typeof(bool), typeof(TitleBarFor), new PropertyMetadata(false, OnTitleBarChanged));

        public static bool GetTitleBar(DependencyObject element) => (bool)element.GetValue(TitleBarProperty);

        public static void SetTitleBar(DependencyObject element, bool value) => element.SetValue(TitleBarProperty, value);

        private static void OnTitleBarChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UIElement element))
                return;

            if ((bool)e.NewValue)
                element.MouseLeftButtonDown += OnMouseLeftButtonDown;
            else
                element.MouseLeftButtonDown -= OnMouseLeftButtonDown;
        }

        private static void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var window = Window.GetWindow((DependencyObject)sender);
            if (window == null)
                return;

            if (e.ClickCount == 2)
                window.WindowState = window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            else if (window.WindowState == WindowState.Normal)
                window.DragMove();
        }
    }
}
