/*
 * Code-behind for the export dialog view: the constructor sets the injected view model as
 * DataContext before loading the XAML.
 */
using System.Windows.Controls;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportExport
{
    public partial class ExportReportsView
    {
        public ExportReportsView(ExportReportsViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
