using System.Windows.Controls.Primitives;

namespace Evvovik.DeviceManager.Internal.XrayModule.ShowReport
{
    public partial class ImageEditorTabItem : UniformGrid
    {
        public ImageEditorTabItem(ImageEditorTabItemViewModel viewModel)
        {
            // DataContext is set before InitializeComponent so XAML bindings find the view model
            // as soon as they are created.
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
