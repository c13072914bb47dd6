/*
 * Code-behind for the report screen: a dock panel bound to its view model that sets its margins in
 * code, bottom only for the panel and left and top for the back button.
 */
using Evvovik.DeviceManager.API.V1.Common.Layout;
using Evvovik.DeviceManager.API.V1.Xray.Events;
using System.Windows;
using System.Windows.Controls;
using Evvovik.DeviceManager.API.Internal.Regions;

namespace Evvovik.DeviceManager.Internal.XrayModule.ShowReport
{
    public partial class ShowReportView : DockPanel, IMarginAware
    {
        public ShowReportView(ShowReportViewModel viewModel)
        {
            // DataContext is set before InitializeComponent, so the view model is already in place
            // when the XAML loads.
            DataContext = viewModel;

            InitializeComponent();
            Margin = new Thickness(0, 0, 0, DefaultMargins.Bottom);
            IconButton_Back.Margin = new Thickness(DefaultMargins.Left, 10, 0, 0);
        }
        /// <summary>
        /// This property isn't assigned in this constructor, so it keeps its default of false.
        /// </summary>
        public bool UseDefaultMargin { get; }
    }
}
