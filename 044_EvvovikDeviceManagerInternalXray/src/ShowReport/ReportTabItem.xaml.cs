using System.Windows.Controls;

namespace Evvovik.DeviceManager.Internal.XrayModule.ShowReport
{
    public partial class ReportTabItem : DockPanel
    {
        public ReportTabItem(ReportTabItemViewModel viewModel)
        {
            // DataContext is set before InitializeComponent so XAML bindings find the view model
            // when created.
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
