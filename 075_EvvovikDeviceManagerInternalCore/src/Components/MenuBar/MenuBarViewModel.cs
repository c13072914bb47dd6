/*
 * Builds the fixed list of menu bar buttons a view can bind to: settings, window-mode toggle and
 * close application, in that order. Each entry wraps a DelegateCommand with a tooltip taken from
 * resources, an image resource key and an identifier. The settings and toggle commands only
 * publish events through the event aggregator, so whatever handles them needs no reference to this
 * class. The close command acts on the WPF Application directly. The list is filled once in the
 * constructor and is not changed afterwards by this class.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Evvovik.DeviceManager.API.Internal.Events;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.CoreModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.CoreModule.Components.MenuBar
{
    public class MenuBarViewModel : BindableBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ILogger _log;
        public MenuBarViewModel(IEventAggregator eventAggregator, ILoggerFactory loggerFactory)
        {
            _eventAggregator = eventAggregator;
            _log = loggerFactory.GetLogger(GetType());

            // The collection must exist before GenerateCommandItems runs, because that method adds
            // every entry to it.
            Commands = new ObservableCollection<CommandViewModel>();

            // Generate items in constructor because there is currently no need to use XAML to configure
            GenerateCommandItems();
        }

        /// <summary>
        /// The property is getter-only, so the same collection instance is kept for the view
        /// model's lifetime.
        /// </summary>
        public ObservableCollection<CommandViewModel> Commands { get; }

        private void GenerateCommandItems()
        {
            var settingsCommand = new CommandViewModel(new DelegateCommand(() =>
            {
                _log.Info("Opening settings main view");
                _eventAggregator.GetEvent<OpenSettingsViewEvent>().Publish();
            }))
            {
                Tooltip = Resources.Settings,
                ImageResourceKey = "UIControls_IconSettings",
                AutomationId = "MenuBar_OpenSettings"
            };
            Commands.Add(settingsCommand);

            var windowModeToggleCommand = new CommandViewModel(new DelegateCommand(() =>
            {
                _log.Info("Toggling window mode");
                _eventAggregator.GetEvent<WindowModeToggleEvent>().Publish();
            }))
            {
                Tooltip = Resources.ToggleWindowMode,
                ImageResourceKey = "UIControls_IconFullscreen",
                Key = "DevMan_WindowModeToggleButton"
            };
            Commands.Add(windowModeToggleCommand);

            var closeApplicationCommand = new CommandViewModel(new DelegateCommand(() =>
            {
                // The check runs when the command executes, not when it is created. The branch
                // chosen therefore depends on whether a main window exists at click time.
                if (Application.Current.MainWindow != null)
                {
                    // main window is available, try close main window normally so that all closed events are triggered properly
                    _log.Info("Closing main window requested");
                    Application.Current.MainWindow.Close();
                }
                else
                {
                    // if no main window is available, directly shut down because closing will not work
                    _log.Info("Shutting down application requested");
                    Application.Current.Shutdown();
                }
            }))
            {
                Tooltip = Resources.CloseApplication,
                ImageResourceKey = "UIControls_IconExit",
                AutomationId = "MenuBar_CloseApplication"
            };
            Commands.Add(closeApplicationCommand);
        }
    }
}
