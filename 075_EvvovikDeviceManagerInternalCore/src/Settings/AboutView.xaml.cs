/*
 * Code-behind for the about page in settings. It binds the injected AboutViewModel as DataContext
 * and reports a resource header, an empty navigation name and an order hint of 10000 to the
 * settings host.
 */
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using System.Windows.Controls;
using ISettingsView = Evvovik.DeviceManager.API.V1.Common.Settings.ISettingsView;
using Properties = Evvovik.DeviceManager.CoreModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.CoreModule.Settings
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : ISettingsView
    {
        /// <summary>
        /// The view model comes from the container, and DataContext is set before
        /// InitializeComponent builds the XAML.
        /// </summary>
        public AboutView(AboutViewModel viewModel)
        {
            this.DataContext = viewModel;

            InitializeComponent();
        }

        /// <inheritdoc />
        public ISettingsViewModel ViewModel { get; }

        /// <inheritdoc />
        public string HeaderDisplayName { get; } = Properties.Resources.AboutDeviceManager;

        /// <inheritdoc />
        public string NavigationDisplayName { get; } = string.Empty; //empty so its not visible in the ExpertMode

        /// <inheritdoc />
        public int OrderHint { get; } = 10000;
    }
}
