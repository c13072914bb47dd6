/*
 * Code-behind for the registration dialog; the injected view model becomes DataContext before
 * InitializeComponent builds the XAML.
 */
using System.Windows.Controls;

namespace Evvovik.DeviceManager.Internal.CoreModule.Priravex
{
    /// <summary>
    /// Interaktionslogik für PriravexDialog.xaml
    /// </summary>
    public partial class PriravexDialog : UserControl
    {
        public PriravexDialog(PriravexDialogViewModel viewModel)
        {
            DataContext = viewModel;
            
            InitializeComponent();
        }
    }
}
