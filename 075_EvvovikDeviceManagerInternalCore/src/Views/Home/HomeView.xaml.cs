/*
 * Code-behind for the home view. It sets the injected view model as data context before
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Evvovik.DeviceManager.Internal.CoreModule.Views.Home
{
    /// <summary>
    /// Interaction logic for HomeView.xaml
    /// </summary>
    public partial class HomeView : UserControl
    {
        public HomeView(HomeViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
