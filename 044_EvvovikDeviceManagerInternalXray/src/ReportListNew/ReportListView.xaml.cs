using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew
{
    public partial class ReportListView
    {
        public ReportListView(ReportListViewModel viewModel)
        {
            // DataContext is set before InitializeComponent so bindings created while the XAML
            // loads resolve against the view model at once.
            DataContext = viewModel;
            InitializeComponent();
        }

        private void ExportSummaryList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // Only clears the other list when rows were added; a removal-only change must not
                // wipe the report list, or clearing one list would cascade into the other.
                SummaryList.UnselectAll();
            }

            // e.Source is cast to DataGrid, so this handler must stay attached only to DataGrid
            // SelectionChanged events.
            if (((DataGrid)e.Source).SelectedItems.Count > 0)
            {
                RemoveFromExportCommand.IsEnabled = true;
            }
            else
            {
                RemoveFromExportCommand.IsEnabled = false;
            }
        }

        private void SummaryList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ExportSummaryList.UnselectAll();
            }

            if (((DataGrid)e.Source).SelectedItems.Count > 0)
            {
                AddToExportCommand.IsEnabled = true;
            }
            else
            {
                AddToExportCommand.IsEnabled = false;
            }
        }

        /// <summary>
        /// Ensures any selected rows are cleared when a button is clicked
        /// </summary>
        private void ButtonBase_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // execute the button command with its command parameter
            var button = (Button)sender;
            button.Command.Execute(button.CommandParameter);

            // clear the selection in both lists
            ExportSummaryList.UnselectAll();
            SummaryList.UnselectAll();
        }

        /// <summary>
        /// Ensures the mouse press is selecting and deselecting rows
        /// </summary>
        private void MouseEnterHandler(object sender, MouseEventArgs e)
        {
            // mouse button held down while entering this row
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (e.OriginalSource is DataGridRow row)
                {
                    // Dragging with the button held toggles each row as the pointer enters it, so
                    // sweeping back over a row deselects it again.
                    row.IsSelected = !row.IsSelected;
                    // Marks the event handled so the grid's own handling does not also change the
                    // selection.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Toggles the selection of the row when the row is clicked on
        /// </summary>
        private void PreviewMouseDownHandler(object sender, MouseButtonEventArgs e)
        {
            // ignore clicks on buttons, they handle the click themselves
            if (e.OriginalSource is FrameworkElement startingElement && GetVisualParentOfType<Button>(startingElement) is Button)
            {
                // Button clicks inside a row must reach the button, otherwise the click would
                // toggle the row instead of running its command.
                return;
            }

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (e.OriginalSource is FrameworkElement start && GetVisualParentOfType<DataGridRow>(start) is DataGridRow row)
                {
                    // Toggling replaces the grid's default click selection; without e.Handled the
                    // grid would reselect only the clicked row.
                    row.IsSelected = !row.IsSelected;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Adds the selected report rows to the export list on keydown event
        /// </summary>
        private void ReportListPreviewKeyDownHandler(object sender, KeyEventArgs e)
        {
            // ignore action if one of the buttons triggers this event
            if (e.OriginalSource is FrameworkElement startingElement && GetVisualParentOfType<Button>(startingElement) is Button)
            {
                return;
            }

            if (e.Key == Key.Space || e.Key == Key.Return)
            {
                if (e.OriginalSource is FrameworkElement start && GetVisualParentOfType<DataGridRow>(start) is DataGridRow)
                {
                    // The command runs before the lists are cleared, since its parameter may
                    // depend on the current selection.
                    AddToExportCommand.Command.Execute(AddToExportCommand.CommandParameter);
                    ExportSummaryList.UnselectAll();
                    SummaryList.UnselectAll();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Removes the selected rows from the export list on keydown event
        /// </summary>
        private void ExportListPreviewKeyDownHandler(object sender, KeyEventArgs e)
        {
            // ignore action if a button triggers this event
            if (e.OriginalSource is Button)
            {
                // Only the source element itself is tested here, not its visual parents as in the
                // report list handler.
                return;
            }

            if (e.Key == Key.Space || e.Key == Key.Return)
            {
                if (e.OriginalSource is FrameworkElement start && GetVisualParentOfType<DataGridRow>(start) is DataGridRow)
                {
                    RemoveFromExportCommand.Command.Execute(RemoveFromExportCommand.CommandParameter);
                    ExportSummaryList.UnselectAll();
                    SummaryList.UnselectAll();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Walks up the visual tree from startObject; returns startObject itself if it is already a
        /// T, and null when the root is reached without a match or startObject is null.
        /// </summary>
        private static DependencyObject GetVisualParentOfType<T>(DependencyObject startObject)
        {
            DependencyObject parent = startObject;
            while (IsNotNullAndNotOfType<T>(parent))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            if (!(parent is T))
            {
                return null;
            }
            return parent;
        }

        private static bool IsNotNullAndNotOfType<T>(DependencyObject obj)
        {
            return obj != null && !(obj is T);
        }

    }
}
