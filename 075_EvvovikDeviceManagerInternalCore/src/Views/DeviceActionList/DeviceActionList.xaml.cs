using System.Windows.Controls;

namespace Evvovik.DeviceManager.Internal.CoreModule.Views.DeviceActionList
{
    /// <summary>
    /// Interaction logic for DeviceActionList.xaml
    /// </summary>
    public partial class DeviceActionList : UserControl
    {
        public DeviceActionList(DeviceActionListViewModel viewModel)
        {
            // The view model is assigned before the XAML loads, so bindings find it on first
            // evaluation.
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
