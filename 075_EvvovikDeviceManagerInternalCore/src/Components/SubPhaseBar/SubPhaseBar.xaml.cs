/*
 * Scrolls a horizontal sub-phase strip one line at a time, from left and right command buttons
 * that pass their ScrollViewer as the parameter and from the mouse wheel. Each direction is
 * enabled only while there is room to scroll that way, and every scroll change forces WPF to
 * re-run these checks so the buttons follow the offset.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvovik.DeviceManager.Internal.CoreModule.Components.SubPhaseBar
{
    /// <summary>
    /// Interaction logic for SubPhaseBar.xaml
    /// </summary>
    public partial class SubPhaseBar
    {
        /// <summary>
        ///     Generate SubPhaseBar content
        /// </summary>
        public SubPhaseBar(SubPhaseBarViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }

        private void LineRightCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var scrollViewer = e.Parameter as ScrollViewer;
            if (scrollViewer == null)
            {
                e.CanExecute = false;
            }
            else
            {
                // Right stays enabled until the viewport reaches the end, e.g. offset 100 +
                // viewport 300 < extent 500 is true, but at offset 200 the sum 500 is not less
                // than 500, so it turns false.
                e.CanExecute = scrollViewer.HorizontalOffset + scrollViewer.ViewportWidth < scrollViewer.ExtentWidth;
            }
            // Stops the query here so ancestor elements do not answer it too.
            e.ContinueRouting = false;
        }

        private void LineRightExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var scrollViewer = e.Parameter as ScrollViewer;
            scrollViewer?.LineRight();
        }

        private void LineLeftCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var scrollViewer = e.Parameter as ScrollViewer;
            if (scrollViewer == null)
            {
                e.CanExecute = false;
            }
            else
            {
                e.CanExecute = scrollViewer.HorizontalOffset > 0;
            }
            e.ContinueRouting = false;
        }

        private void LineLeftExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var scrollViewer = e.Parameter as ScrollViewer;
            scrollViewer?.LineLeft();
        }

        private void UIElement_OnMouseWheel(object sender, MouseWheelEventArgs args)
        {
            var scrollViewer = sender as ScrollViewer;
            if (scrollViewer == null)
            {
                return;
            }

            // A negative delta (wheel towards the user) scrolls right, otherwise left, by one line
            // per event whatever the delta's size; marking it handled keeps the default vertical
            // wheel scrolling from running.
            if (args.Delta < 0)
            {
                scrollViewer.LineRight();
            }
            else
            {
                scrollViewer.LineLeft();
            }
            args.Handled = true;
        }

        private void SubPhaseBarScrollViewer_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Without this requery, the line left/right CanExecute results would not be
            // re-evaluated after a scroll and the buttons could stay wrongly enabled or disabled.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
