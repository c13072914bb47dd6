/*
 * Installs class-level handlers once for every TextBox and Button in the app. A first click into
 * an unfocused TextBox only focuses it, and gaining keyboard focus or a double-click selects all
 * of its text. Buttons ignore the second and later presses of a multi-click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Evvovik.DeviceManager.UiBehaviour
{
    class UiEventManager
    {
        public static void HookupEvents()
        {
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(SelectivelyIgnoreMouseButton));
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotKeyboardFocusEvent, new RoutedEventHandler(SelectAllText));
            EventManager.RegisterClassHandler(typeof(TextBox), Control.MouseDoubleClickEvent, new RoutedEventHandler(SelectAllText));

            EventManager.RegisterClassHandler(typeof(Button), UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler(DisableDoubleClick));
        }

        /// <summary>
        /// Disables double clicks in dialogs which could trigger the command linked to the button two times.
        /// </summary>
        private static void DisableDoubleClick(object sender, MouseButtonEventArgs args)
        {
            // ClickCount is 2 on the second press of a double-click, and that press is swallowed
            // in the preview phase before the button reacts.
            if (args.ClickCount > 1)
                args.Handled = true;
        }

        private static void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            // The click usually lands on an element inside the TextBox template, so the walk
            // climbs the visual tree until it reaches the TextBox or runs out of parents.
            DependencyObject parent = e.OriginalSource as UIElement;
            while (parent != null && !(parent is TextBox))
                parent = VisualTreeHelper.GetParent(parent);

            if (parent != null)
            {
                var textBox = (TextBox)parent;
                if (!textBox.IsKeyboardFocusWithin)
                {
                    textBox.Focus();
                    // Handling the press stops the TextBox from placing the caret, which would
                    // clear the select-all that gaining focus just triggered.
                    e.Handled = true;
                }
            }
        }

        private static void SelectAllText(object sender, RoutedEventArgs e)
        {
            // Uses OriginalSource, so nothing happens when the event comes from an element other
            // than a TextBox.
            var textBox = e.OriginalSource as TextBox;
            textBox?.SelectAll();
        }
    }
}
