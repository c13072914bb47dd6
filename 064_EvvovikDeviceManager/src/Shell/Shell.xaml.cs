/*
 * Main window whose data context is set at construction. It switches between a bordered window
 * mode and a borderless maximized mode through F11 or an aggregated event. Both the chosen mode
 * and the window placement are kept in the application settings across runs.
 */
using System.Windows;
using System.Windows.Input;
using Evvovik.DeviceManager.API.Internal.Events;
using Evvovik.DeviceManager.Properties;

namespace Evvovik.DeviceManager.Shell
{
    /// <summary>
    /// Interaction logic for Shell.xaml
    /// </summary>
    public partial class Shell
    {
        /// <summary>
        /// Initializes a new instance of <see cref="Shell"/>.
        /// </summary>
        public Shell(IEventAggregator eventAggregator, ShellViewModel viewModel)
        {
            // Set before InitializeComponent so the XAML bindings see the view model from the
            // start.
            DataContext = viewModel;

            InitializeComponent();

            eventAggregator.GetEvent<WindowModeToggleEvent>().Subscribe(ToggleWindowMode);

            SetWindowMode();

            KeyDown += OnKeyDown;
        }
        private void OnKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            if (keyEventArgs.Key == Key.F11)
            {
                ToggleWindowMode();
                // Marking the key handled stops F11 from reaching other handlers.
                keyEventArgs.Handled = true;
            }
        }

        private void SetWindowMode()
        {
            if (Settings.Default.IsInWindowMode)
            {
                WindowState = WindowState.Normal;
                WindowStyle = WindowStyle.ThreeDBorderWindow;
                ResizeMode = ResizeMode.CanResizeWithGrip;
                Topmost = false;
            }
            else
            {
                WindowStyle = WindowStyle.None;
                // Passing through Normal makes the window maximize again after the style change,
                // so an already maximized window is re-laid out with the borderless style.
                if (WindowState == WindowState.Maximized)
                {
                    WindowState = WindowState.Normal;
                }
                WindowState = WindowState.Maximized;
            }
        }

        private void ToggleWindowMode()
        {
            // The toggle is saved at once, so the next start picks the same mode through
            // SetWindowMode in the constructor.
            Settings.Default.IsInWindowMode = !Settings.Default.IsInWindowMode;
            Settings.Default.Save();

            SetWindowMode();
        }

        protected override void OnSourceInitialized(System.EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The native window handle exists from this point, and restoring placement needs that
            // handle.
            WindowPlacement.SetPlacement(this, Settings.Default.MainWindowPlacement);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Placement is read before base.OnClosing, while the window handle is still valid.
            Settings.Default.MainWindowPlacement = WindowPlacement.GetPlacement(this);
            Settings.Default.Save();
            base.OnClosing(e);
        }
    }
}
