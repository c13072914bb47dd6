/*
 * WPF view for the embedded browser. The constructor sets the injected view model as DataContext
 * before InitializeComponent builds the XAML content, and Dispose does nothing.
 */
using System.Windows;
using Evvovik.DeviceManager.API.V1.Common.WebView;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Browser
{
    public partial class BrowserHostControl : BrowserHost
    {
        public BrowserHostControl(BrowserHostControlViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }

        public override void Dispose()
        {

        }
    }
}
