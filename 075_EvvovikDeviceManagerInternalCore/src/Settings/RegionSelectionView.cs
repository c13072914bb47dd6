/*
 * Grid view for picking a region. Its data context is the language settings view model, which
 * supplies the regions.
 */
using System.Windows.Controls;

namespace Evvovik.DeviceManager.Internal.CoreModule.Settings
{
    /// <summary>
    /// Interaction logic for RegionSelectionView.xaml
    /// </summary>
    public partial class RegionSelectionView : Grid
    {
        public RegionSelectionView(LanguageSettingsViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
