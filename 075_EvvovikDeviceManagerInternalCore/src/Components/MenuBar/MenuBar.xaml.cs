using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvovik.DeviceManager.Internal.CoreModule.Components.MenuBar
{
    /// <summary>
    ///     Behaves different depending on the ViewModel configuration
    /// </summary>
    internal class CommandButtonTemplateSelector : DataTemplateSelector
    {
        public System.Windows.DataTemplate WindowModeToggleButton { get; set; }
        public System.Windows.DataTemplate TopMenuIconButtonStyle { get; set; }

        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            if (!(item is CommandViewModel viewModel))
            {
                // A null template lets the ItemsControl fall back to its default display for other
                // item types.
                return null;
            }

            // Only the command with this exact key is shown as a toggle button; every other
            // command, including one with a null key, gets the icon button template.
            if (viewModel.Key == "DevMan_WindowModeToggleButton")
            {
                return WindowModeToggleButton;
            }
            return TopMenuIconButtonStyle;
        }
    }

    /// <summary>
    ///     Wraps a menu command together with its key, tooltip, icon and automation ID.
    /// </summary>
    public class CommandViewModel : BindableBase
    {
        public CommandViewModel(ICommand command)
        {
            Command = command;
        }

        public ICommand Command { get; }

        /// <summary>
        ///     Key so that other parts of the software can search for the command (like from outside DevMan)
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        ///     Tooltip of the Menu command
        /// </summary>
        public string Tooltip { get; set; }

        /// <summary>
        ///     Icon used for the Menu command
        /// </summary>
        public string ImageResourceKey { get; set; }

        /// <summary>
        ///     Automation ID of the Menu command
        /// </summary>
        public string AutomationId { get; set; }
    }

    /// <summary>
    ///     Exposes the ICommands to our WPF.
    /// </summary>
    public partial class MenuBar
    {
        /// <summary>
        ///     Generates MenuBar.
        /// </summary>
        public MenuBar(MenuBarViewModel viewModel)
        {
            // The view model is set before InitializeComponent so the command bindings find it at
            // load.
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
