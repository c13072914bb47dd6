/*
 * Code-behind for the registration overlay; the injected RegisterDevicesViewModel becomes
 * DataContext before InitializeComponent loads the XAML.
 */
using System.Windows.Controls;
using Evvovik.DeviceManager.API.Internal.DeviceManagement;

namespace Evvovik.DeviceManager.Internal.CoreModule.Views.DeviceList.RegisterDeviceModal
{
    /// <summary>
    /// Interaktionslogik für RegisterDevicesView.xaml
    /// </summary>
    public partial class RegisterDevicesView : UserControl
    {
        public RegisterDevicesView(RegisterDevicesViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
