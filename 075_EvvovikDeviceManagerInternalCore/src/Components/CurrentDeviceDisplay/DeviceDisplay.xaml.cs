using System.Windows.Controls;

namespace Evvovik.DeviceManager.Internal.CoreModule.Components.CurrentDeviceDisplay
{
    /// <summary>
    /// Interaction logic for DeviceDisplay.xaml
    /// </summary>
    public partial class DeviceDisplay : UserControl
    {
        public DeviceDisplay(DeviceDisplayViewModel viewModel)
        {
            // The DataContext is set before InitializeComponent, so bindings resolve against the
            // view model while the XAML loads.
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
