/*
 * Hosts the Sidexis connection settings page as a Grid that the settings framework lists through
 * ISettingsView. When the view model is injected it becomes the data context before the markup
 * loads. Typed port input must be all digits, and on load the server IP box gets keyboard focus
 * with the caret at the end of both boxes' text.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using XrayResources = Evvovik.DeviceManager.XrayModule.Resources.Properties.Resources;

namespace Evvovik.DeviceManager.Internal.XrayModule.Settings
{
  /// <summary>
  /// Interaction logic for SidexisConnectionView.xaml
  /// </summary>
  public partial class SidexisConnectionView : Grid, ISettingsView
  {
    #region Constructor

    /// <summary>
    /// Leaves DataContext unset, so ViewModel returns null for a view built this way.
    /// </summary>
    internal SidexisConnectionView()
    {
      InitializeComponent();
    }

    public SidexisConnectionView(SidexisConnectionViewModel viewModel)
    {
      DataContext = viewModel;
      InitializeComponent();
    }

    #endregion

    #region Implementation of ISettingsView

    public ISettingsViewModel ViewModel => (ISettingsViewModel)DataContext;

    public string HeaderDisplayName => XrayResources.SettingsSidexisConnection;

    public string NavigationDisplayName => XrayResources.SettingsSidexis;

    public int OrderHint => 30;

    #endregion

    private void TextBoxSidexisServerPort_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
    {
      // Setting Handled discards any typed text that contains a non-digit character.
      e.Handled = !e.Text.All(char.IsDigit);
    }

    private void SidexisConnectionView_OnLoaded(object sender, RoutedEventArgs e)
    {
      TextBoxSidexisServerIP.Focusable = true;
      Keyboard.Focus(TextBoxSidexisServerIP);

      // int.MaxValue puts the caret after whatever text the bound values have already filled in.
      TextBoxSidexisServerIP.CaretIndex = int.MaxValue;
      TextBoxSidexisServerPort.CaretIndex = int.MaxValue;
    }
  }
}
