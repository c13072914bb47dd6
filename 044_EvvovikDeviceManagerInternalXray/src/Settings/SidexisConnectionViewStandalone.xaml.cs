/*
 * Shows the Sidexis connection settings on their own in a DockPanel, using the injected view model
 * as the data context before the markup loads.
 */
using System.Dynamic;
using System.Windows;
using System.Windows.Controls;

namespace Evvovik.DeviceManager.Internal.XrayModule.Settings
{
  /// <summary>
  /// Interaction logic for SidexisConnectionViewStandalone.xaml
  /// </summary>
  public partial class SidexisConnectionViewStandalone : DockPanel
  {
    #region Constructor

    public SidexisConnectionViewStandalone(SidexisConnectionViewModel viewModel)
    {
      DataContext = viewModel;
      InitializeComponent();
    }

    #endregion
  }
}
