/*
 * Defines five routed UI commands for view zooming. Each is created once and held as a static
 * instance, because command bindings and command sources match routed commands by reference.
 */
using System.Windows.Input;

namespace Evvovik.DeviceManager.Common.Controls.ImageEditor
{
    /// <summary>
    /// This is viewbox custom zoom cmds
    /// </summary>
    internal static class ZoomCommands
    {
        /// <summary>
        /// The text and name are the same string, so any menu text bound to the command shows this
        /// name.
        /// </summary>
        public static RoutedUICommand None { get; } = new RoutedUICommand("None", "None", typeof(ZoomCommands));
        public static RoutedUICommand Uniform { get; } = new RoutedUICommand("Uniform", "Uniform", typeof(ZoomCommands));
        public static RoutedUICommand UniformToFill { get; } = new RoutedUICommand("UniformToFill", "UniformToFill", typeof(ZoomCommands));
        public static RoutedUICommand Increase { get; } = new RoutedUICommand("Increase", "Increase", typeof(ZoomCommands));
        public static RoutedUICommand Decrease { get; } = new RoutedUICommand("Decrease", "Decrease", typeof(ZoomCommands));
    }
}
