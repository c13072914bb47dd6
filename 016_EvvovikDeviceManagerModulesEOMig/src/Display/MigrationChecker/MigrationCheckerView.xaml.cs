/*
 * Code-behind that sets the injected view model as DataContext before InitializeComponent loads
 * the markup.
 */
using System.Windows.Controls;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.MigrationChecker
{
    public partial class MigrationCheckerView : UserControl
    {
        public MigrationCheckerView(MigrationCheckerViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
