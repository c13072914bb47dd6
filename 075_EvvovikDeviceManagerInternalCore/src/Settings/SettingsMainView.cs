using System.Windows;
using System.Windows.Controls;

namespace Evvovik.DeviceManager.Internal.CoreModule.Settings
{
    /// <summary>
    /// First view of the Settings/configuration UI, the settings selection
    /// Interaction logic for SettingsMainView.xaml
    /// </summary>
    public partial class SettingsMainView : Grid
    {
        public SettingsMainView(SettingsMainViewModel viewModel)
		{
            DataContext = viewModel;
		    InitializeComponent();
        }

        /// <summary>
        /// Clears the list selection when About is opened. Otherwise the previously selected module
        /// would stay highlighted while AboutView is shown.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            NavigationListBox.UnselectAll();
        }
    }
}
