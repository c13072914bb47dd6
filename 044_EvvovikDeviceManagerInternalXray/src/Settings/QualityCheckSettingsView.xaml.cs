/*
 * Hosts the quality-assurance settings page as a Grid that the settings framework lists through
 * ISettingsView. It uses the injected view model as its data context, gives a fixed title and sort
 * position, and blocks typed input that contains non-digit characters in the month text box.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using XrayResources = Evvovik.DeviceManager.XrayModule.Resources.Properties.Resources;

namespace Evvovik.DeviceManager.Internal.XrayModule.Settings
{
  /// <summary>
  /// Interaction logic for QualityCheckSettingsView.xaml
  /// </summary>
  public partial class QualityCheckSettingsView : Grid, ISettingsView
  {
    #region Constructor

    public QualityCheckSettingsView(QualityCheckSettingsViewModel viewModel)
    {
      // The data context is set before InitializeComponent so that the markup's bindings resolve
      // against the view model as soon as they are created.
      DataContext = viewModel;
      InitializeComponent();
    }

    #endregion

    #region Implementation of ISettingsView

    public ISettingsViewModel ViewModel => (ISettingsViewModel)DataContext;

    public string HeaderDisplayName => XrayResources.QualityAssurance;

    public string NavigationDisplayName => XrayResources.QualityAssurance;

    public int OrderHint => 20;

    #endregion

    private void TextBoxMonth_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
    {
      // Marking the event handled discards the typed text; input passes only when every character
      // is a digit.
      e.Handled = !e.Text.All(char.IsDigit);
    }
  }
}
