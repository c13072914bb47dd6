/*
 * Assigns the injected view model as DataContext before InitializeComponent, so the XAML bindings
 * find it when the markup loads.
 */
using System.Windows.Controls;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.MigrationStatus
{
    public partial class MigrationStatusView : UserControl
    {
        public MigrationStatusView(MigrationStatusViewViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
