/*
 * Code-behind for the language settings page. It uses the same resource string for the header and
 * the navigation name, and its order hint of 10 is far below the about page's 10000.
 */
using Evvovik.DeviceManager.API.V1.Common.Settings;
using System.Windows.Controls;
using Properties = Evvovik.DeviceManager.CoreModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.CoreModule.Settings
{
    /// <summary>
    /// Interaction logic for LanguageSettingsView.xaml
    /// </summary>
    public partial class LanguageSettingsView : ISettingsView
    {
        public LanguageSettingsView(LanguageSettingsViewModel viewModel)
        {
            InitializeComponent();
            // ViewModel casts DataContext on every read, so DataContext must stay an
            // ISettingsViewModel or the cast throws.
            DataContext = viewModel;
        }

        /// <inheritdoc />
        public ISettingsViewModel ViewModel => (ISettingsViewModel)DataContext;

        /// <inheritdoc />
        public string HeaderDisplayName => Properties.Resources.SettingsLanguage;
        /// <inheritdoc />
        public string NavigationDisplayName => Properties.Resources.SettingsLanguage;

        /// <inheritdoc />
        public int OrderHint { get; } = 10;
    }
}
