using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvovik.DeviceManager.Common.Controls.ReportEditor
{
    /// <summary>
    ///     Interaction logic for ReportEditor.xaml.
    /// </summary>
    public partial class ReportEditor : INotifyPropertyChanged
    {
        public static readonly DependencyProperty EditViewProperty = DependencyProperty.Register("EditView",
            typeof(bool),
            typeof(ReportEditor),
            new PropertyMetadata(false));

        public static readonly DependencyProperty ReportProperty;

        private const double ZOOM_STEP = 0.1;
        private const double MAX_ZOOM = 5;
        private const double MIN_ZOOM = 0.5;
        /// <summary>
        /// Starts true, so the first fit uses the larger of the width and height zooms.
        /// </summary>
        private bool _fullScreen = true;
        /// <summary>
        /// Keeps ReportOnSizeChanged from being subscribed more than once while the report has no
        /// explicit size.
        /// </summary>
        private bool _sizeChangeEventHandlerRegistered;
        private double _zoom = 1;
        /// <summary>
        /// Set by KeyDown and cleared by KeyUp; mouse-wheel zoom works only while it is set.
        /// </summary>
        private bool _fCrtlDown;

        public ReportEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     Dependency-Property to indicate whether the edit-view should be displayed.
        /// </summary>
        public bool EditView
        {
            get => (bool) GetValue(EditViewProperty);
            set => SetValue(EditViewProperty, value);
        }

        /// <summary>
        ///     Dependency-Property holding the report.
        /// </summary>
        public FrameworkElement Report
        {
            get => (FrameworkElement) GetValue(ReportProperty);
            set => SetValue(ReportProperty, value);
        }

        /// <summary>
        ///     Current Zoom-Value of the Editor.
        /// </summary>
        public double Zoom
        {
            get => _zoom;
            set
            {
                // PropertyChanged is raised on every set, even for an equal value; the
                // ScaleTransform in the XAML binds to it.
                _zoom = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///     Flag to indicate the full screen mode.
        /// </summary>
        public bool FullScreen
        {
            get => _fullScreen;
            set
            {
                _fullScreen = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///     PropertyChange event for UI-Bindings
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        static ReportEditor()
        {
            ReportProperty = DependencyProperty.Register("Report", typeof(FrameworkElement),
                typeof(ReportEditor), new PropertyMetadata(null, OnReportChanged));
        }

        /// <summary>
        ///     Is the event-handler for dependency-property "Report".
        /// </summary>
        /// <param name="d">
        ///     The report-editor object that triggered the event.
        /// </param>
        /// <param name="e">
        ///     The event arguments.
        /// </param>
        private static void OnReportChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Clearing the report leaves IsEnabled and Zoom as they are.
            if (d is ReportEditor editor && e.NewValue != null)
            {
                editor.IsEnabled = true;
                editor.ZoomToFit();
            }
        }

        /// <summary>
        ///     Is the event-handler for KeyDown-Events.
        /// </summary>
        /// <param name="sender">
        ///     The report-editor object that triggered the event.
        /// </param>
        /// <param name="e">
        ///     The event arguments.
        /// </param>
        private void WindowKeyDown(object sender, KeyEventArgs e)
        {
            // The flag is set only when Control is the sole modifier, so Ctrl+Shift does not
            // count. It stays set until a KeyUp with other modifiers.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) _fCrtlDown = true;

            if (_fCrtlDown)
                if (e.Key == Key.Subtract || e.Key == Key.OemMinus)
                    ZoomOut();

            if (_fCrtlDown)
                if (e.Key == Key.Add || e.Key == Key.OemPlus)
                    ZoomIn();
        }

        /// <summary>
        ///     Is the event-handler for KeyUp-Events.
        /// </summary>
        /// <param name="sender">
        ///     The report-editor object that triggered the event.
        /// </param>
        /// <param name="e">
        ///     The event arguments.
        /// </param>
        private void WindowKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyboardDevice.Modifiers != ModifierKeys.Control) _fCrtlDown = false;
        }

        /// <summary>
        ///     Is the event-handler for Loaded-Events.
        /// </summary>
        /// <param name="sender">
        ///     The report-editor object that triggered the event.
        /// </param>
        /// <param name="e">
        ///     The event arguments.
        /// </param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Attached to this control, so keys reach these handlers only while focus is inside
            // the editor.
            KeyDown += WindowKeyDown;
            KeyUp += WindowKeyUp;
            // A report set before loading was fitted against an unmeasured viewer, so it is fitted
            // again here.
            if (Report != null) ZoomToFit();
        }

        /// <summary>
        ///     Raise the <see cref="PropertyChanged" />-event.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        ///     Is the event-handler for Unloaded-Events.
        /// </summary>
        /// <param name="sender">
        ///     The report-editor object that triggered the event.
        /// </param>
        /// <param name="e">
        ///     The event arguments.
        /// </param>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            KeyDown -= WindowKeyDown;
            KeyUp -= WindowKeyUp;
            var window = Window.GetWindow(this);
            if (window != null)
            {
                window.KeyDown -= WindowKeyDown;
                window.KeyUp -= WindowKeyUp;
            }
        }

        /// <summary>
        ///     Is the event-handler for Clicking "Plus".
        /// </summary>
        /// <param name="sender">
        ///     The report-editor object that triggered the event.
        /// </param>
        /// <param name="e">
        ///     The event arguments.
        /// </param>
        private void ZoomInClick(object sender, RoutedEventArgs e)
        {
            ZoomIn();
        }

        /// <summary>
        ///     Is the event-handler for Clicking "Minus".
        /// </summary>
        /// <param name="sender">
        ///     The report-editor object that triggered the event.
        /// </param>
        /// <param name="e">
        ///     The event arguments.
        /// </param>
        private void ZoomOutClick(object sender, RoutedEventArgs e)
        {
            ZoomOut();
        }

        /// <summary>
        ///     Is the event-handler to switch between FullScreen view and "normal" measurement view.
        /// </summary>
        /// <param name="sender">
        ///     The report-editor object that triggered the event.
        /// </param>
        /// <param name="e">
        ///     The event arguments.
        /// </param>
        private void ToggleFullScreenMode(object sender, RoutedEventArgs e)
        {
            // FullScreen must flip first because ZoomToFit reads it.
            FullScreen = !FullScreen;
            ZoomToFit();
        }

        /// <summary>
        ///     Sets the current zoom-value in order to fit the grid-view to the screen.
        /// </summary>
        private void ZoomToFit()
        {
            if (Report == null) return;

            // The fit needs explicit Width and Height. While either is unset, it listens for a
            // size change and retries then.
            if (double.IsNaN(Report.Width) || double.IsNaN(Report.Height))
            {
                if (!_sizeChangeEventHandlerRegistered)
                {
                    _sizeChangeEventHandlerRegistered = true;
                    Report.SizeChanged += ReportOnSizeChanged;
                }

                return;
            }

            var scrollViewerWidth = _scrollViewer.ActualWidth;
            var scrollViewerHeight = _scrollViewer.ActualHeight;
            const double scrollbarPadding = 60;
            const double borderPadding = 30;

            // Calculate zooms, which would make the Rect fit to height and width.
            var zoomFitWidth = (scrollViewerWidth - scrollbarPadding) / Report.Width;
            // Example: viewer 860x630, report 800x1200 gives width zoom (860-60)/800 = 1.0 and
            // height zoom (630-30)/1200 = 0.5. FullScreen picks 1.0, otherwise 0.5.
            var zoomFitHeight = (scrollViewerHeight - borderPadding) / Report.Height;

            // Use Max for zoom as soon as one dimension, 
            // so the page is the same big as the screen. In this case a scrollbar gets visible.
            // Use Min for zoom, so the page is visible complete.
            Zoom = FullScreen
                ? Math.Max(zoomFitWidth, zoomFitHeight)
                : Math.Min(zoomFitWidth, zoomFitHeight);
        }

        private void ReportOnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A 1x1 size is ignored and the handler stays subscribed for the next change.
            if (e.NewSize == new Size(1, 1))
                return;
            // Unsubscribe before refitting, so ZoomToFit can subscribe again if the size is still
            // unset.
            _sizeChangeEventHandlerRegistered = false;
            ((FrameworkElement) sender).SizeChanged -= ReportOnSizeChanged;
            ZoomToFit();
        }

        private void FormGridMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var delta = e.Delta;

            //Zoom with CTRL
            if (!_fCrtlDown) return;

            // A negative delta means the wheel turned toward the user, which zooms out.
            if (delta < 0) //Scroll Down
                ZoomOut();
            else
                ZoomIn();

            // Marked handled only when zooming, so a plain wheel still scrolls the ScrollViewer.
            e.Handled = true;
        }

        /// <summary>
        /// The limit is checked before stepping, so zoom can go one step past it, e.g. 4.95 becomes
        /// 5.05. The same applies to MIN_ZOOM in ZoomOut.
        /// </summary>
        private void ZoomIn()
        {
            if (Zoom < MAX_ZOOM) Zoom += ZOOM_STEP;
        }

        private void ZoomOut()
        {
            if (Zoom > MIN_ZOOM) Zoom -= ZOOM_STEP;
        }

        /// <summary>
        /// Every resize of the editor refits and discards any manual zoom.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ZoomToFit();
        }
    }
}
