/*
 * Code-behind for a list of test report items that receives its view model through the constructor
 * and reads it back from DataContext. When the list selection changes, the kind of the affected
 * item decides which other kind of item has its selection cleared, so Report and ExportReport
 * items are not left selected together. Commands are refreshed after each change. Mouse-wheel
 * events on the list are swallowed and re-raised on its parent element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList
{
    public partial class ReportListView : UserControl
    {
        public ReportListView(ReportListViewModel viewModel)
        {
            // Set before InitializeComponent so the XAML's bindings resolve against this view
            // model from the start.
            DataContext = viewModel;
            InitializeComponent();
        }

        private ReportListViewModel ViewModel
        {
            get
            {
                // Read from DataContext on each access rather than kept in a field, so it follows
                // any later DataContext change.
                return DataContext as ReportListViewModel;
            }
        }

        private void DoSelect(ListBoxItem listBoxItem)
        {
            if (listBoxItem != null)
            {
                var viewItem = listBoxItem.DataContext as BaseTestViewItem;
                if (viewItem != null)
                {
                    // A Report item clears ExportReport selections and an ExportReport item clears
                    // Report selections; any other kind clears nothing.
                    switch (viewItem.ReportViewType)
                    {
                        case ReportViewType.Report:
                            ViewModel.ResetIsSelected(ReportViewType.ExportReport);
                            break;
                        case ReportViewType.ExportReport:
                            ViewModel.ResetIsSelected(ReportViewType.Report);
                            break;
                    }
                }
            }
            // Runs even when no item was given or it was not a BaseTestViewItem.
            ViewModel.RefreshCommands();
        }

        private void ListBox_Tests_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                // Marking the event handled stops the ListBox scrolling itself; the copy raised
                // below as MouseWheelEvent lets the parent handle the wheel instead.
                e.Handled = true;
                var parentMouseWheelEventArgs =
                    new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                    {
                        RoutedEvent = MouseWheelEvent,
                        Source = sender 
                    };
                var parent = ((Control)sender).Parent as UIElement;
                parent.RaiseEvent(parentMouseWheelEventArgs);
            }
        }

        private void ListBox_Tests_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            object selected = null;
            // The added item is preferred; for a pure deselection the removed item's kind is used,
            // so deselecting a Report still clears ExportReport selections.
            if (e.AddedItems.Count > 0)
            {
                selected = e.AddedItems[0];
            }
            else if (e.RemovedItems.Count > 0)
            {
                selected = e.RemovedItems[0];
            }
            if (selected != null)
            {
                var viewItem = selected as BaseTestViewItem;
                if (viewItem != null)
                {
                    switch (viewItem.ReportViewType)
                    {
                        case ReportViewType.Report:
                            ViewModel.ResetIsSelected(ReportViewType.ExportReport);
                            break;
                        case ReportViewType.ExportReport:
                            ViewModel.ResetIsSelected(ReportViewType.Report);
                            break;
                    }
                }
            }
            ViewModel.RefreshCommands();
        }
    }
}
