using System.Windows.Controls;

namespace Evvovik.DeviceManager.Internal.CoreModule.Views.DeviceList
{
    /// <summary>
    /// Interaction logic for DeviceList.xaml
    /// </summary>
    public partial class DeviceList : UserControl
    {
        public DeviceList(DeviceListViewModel viewModel)
        {
            // DataContext comes first so bindings see the view model during InitializeComponent.
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
