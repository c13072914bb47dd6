/*
 * Shows one bitmap in a zoomable, drag-to-pan scroll view with brightness/contrast, pseudo-colour
 * and inversion effects, a click-to-click measurement tool, and a flashing placeholder rectangle
 * when no image is set. Setting ImageSource runs FirstImageChangedCallback, which waits for a
 * still-downloading bitmap to finish and then calls UpdateFirstImage. UpdateFirstImage puts the
 * bitmap in the Image control, fits the zoom to the viewport, updates the placeholder and enables
 * or disables the toolbar. ResizingFactor is the single zoom state, and each assignment to it
 * resizes the image and clears any measurement. The mouse handlers share _isMeasuringActivated:
 * while it is true, panning and wheel zoom stop and left clicks drive the measurement handler
 * instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Evvovik.DeviceManager.Common.Controls.Effects;
using Evvovik.DeviceManager.Common.Controls.Ui.ImageComparison;

namespace Evvovik.DeviceManager.Common.Controls.Ui.Images
{
    /// <summary>
    /// Interaction logic for EditingImageDisplay.xaml
    /// </summary>
    [Obsolete("Use the ImageEditor component instead.")]
    public partial class EditingImageDisplay : UserControl
    {
        /// <summary>
        /// Limits and starting values for the Brightness and Contrast setters; the constructor
        /// starts contrast at 1 and brightness at 0.
        /// </summary>
        public const double ContrastMinValue = 0d;
        public const double ContrastMaxValue = 2d;
        public const double ContrastDefaultValue = 1d;
        public const double BrightnessMinValue = -1d;
        public const double BrightnessMaxValue = 1d;
        public const double BrightnessDefaultValue = 0d;

        /// <summary>
        /// Changes go through FirstImageChangedCallback, which delays display until a bitmap that
        /// is still downloading has completed.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource",
                                                                                                    typeof(BitmapSource),
                                                                                                    typeof(EditingImageDisplay),
                                                                                                    new PropertyMetadata
                                                                                                    (
                                                                                                     FirstImageChangedCallback
                                                                                                    )
                );

        /// <summary>
        /// Changing the colour reapplies the placeholder animation, but only once the control is
        /// loaded.
        /// </summary>
        public static readonly DependencyProperty FlashingColorProperty
            = DependencyProperty.Register("FlashingColor",
                                          typeof(SolidColorBrush),
                                          typeof(EditingImageDisplay),
                                          new PropertyMetadata(Brushes.Green,
                                                               FlashingAnimationAttributeChangedCallback));

        /// <summary>
        /// When true and ImageSource is null, the placeholder rectangle is shown and flashes; it
        /// uses the same loaded-only callback.
        /// </summary>
        public static readonly DependencyProperty IsFlashingIfNoImageProperty
            = DependencyProperty.Register("IsFlashingIfNoImage",
                                          typeof(bool),
                                          typeof(EditingImageDisplay),
                                          new PropertyMetadata(true, FlashingAnimationAttributeChangedCallback));

        /// <summary>
        /// Read only in ScrollViewerScrollChanged. There is no change callback, so toggling it
        /// takes effect at the next viewport size change.
        /// </summary>
        public static readonly DependencyProperty IsFitImagesToViewOnResizeProperty
            = DependencyProperty.Register("IsFitImagesToViewOnResize",
                                          typeof(bool),
                                          typeof(EditingImageDisplay),
                                          new PropertyMetadata(true));

        /// <summary>
        /// Each effect is created once and moved on or off its container by the toggle handlers, so
        /// its settings survive toggling.
        /// </summary>
        private readonly BrightnessContrastEffect _brightnessContrastEffect;
        private readonly PseudoColorsEffect _pseudoColorsEffect;
        private readonly InversionEffect _inversionEffect;
        private readonly MeasurementHandler _measurementHandler;
        /// <summary>
        /// Built once in the constructor; Begin, Stop and GetCurrentState all target the flashing
        /// rectangle.
        /// </summary>
        private readonly Storyboard _flashingOpacityStoryboard;
        /// <summary>
        /// These helpers are the sliders' DataContexts, and their ValueChanged events feed back
        /// into Brightness and Contrast.
        /// </summary>
        private readonly PotiSliderBindingHelperVm _brightnessBindingHelper;
        private readonly PotiSliderBindingHelperVm _contrastBindingHelper;

        private double _brightness;
        private double _contrast;
        /// <summary>
        /// Display size per image pixel (width = factor × PixelWidth), clamped by the setter to
        /// [0.01, 10].
        /// </summary>
        private double _resizingFactor = 1d;

        #region Scroll Helper variables

        /// <summary>
        /// Drag anchor: the mouse position and scroll offsets saved at button-down, which later
        /// mouse moves scroll relative to.
        /// </summary>
        private Point scrollMousePoint = new Point();
        private double hOff = 1;
        private double vOff = 1;

        #endregion

        /// <summary>
        /// Set by the measurement toggle. While true, panning and wheel zoom are off and left
        /// clicks go to the measurement handler.
        /// </summary>
        private bool _isMeasuringActivated;

        public EditingImageDisplay()
        {
            // Helpers and effects are built before InitializeComponent. The slider DataContexts
            // can only be set afterwards, once the named sliders exist.
            _measurementHandler = new MeasurementHandler();

            _flashingOpacityStoryboard = InitializeFlashingOpacityStoryboard();

            _brightness = BrightnessDefaultValue;
            _contrast = ContrastDefaultValue;

            _brightnessBindingHelper = new PotiSliderBindingHelperVm { Value = _brightness };
            _brightnessBindingHelper.ValueChanged += BrightnessPotiSliderValueChanged;

            _contrastBindingHelper = new PotiSliderBindingHelperVm { Value = _contrast };
            _contrastBindingHelper.ValueChanged += ContrastPotiSliderValueChanged;

            _brightnessContrastEffect = new BrightnessContrastEffect () { Brightness = _brightness, Contrast = _contrast };
            _pseudoColorsEffect = new PseudoColorsEffect();
            _inversionEffect = new InversionEffect();

            // The effect is attached and the first fit is done on Loaded, because the ScrollViewer
            // has no viewport size before layout.
            Loaded += OnLoaded;

            InitializeComponent();

            BrightnessPotiSlider.DataContext = _brightnessBindingHelper;
            ContrastPotiSlider.DataContext = _contrastBindingHelper;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            FirstBrightnessContrastEffectContainer.Effect = _brightnessContrastEffect;
            FitImageToViewport();

            UpdateFlashingAnimation(ImageSource, FlashingRectangle, FlashingColor, IsFlashingIfNoImage);
        }

        private void IncreaseSizeButtonClick(object sender, RoutedEventArgs e)
        {
            // The zoom changes by a fixed 0.01 per click, e.g. 0.50 to 0.51; the setter clamps the
            // value and resizes.
            ResizingFactor += 0.01d;
        }

        private void DecreaseSizeButtonClick(object sender, RoutedEventArgs e)
        {
            ResizingFactor -= 0.01d;
        }

        /// <summary>
        /// Skipped before Loaded, because OnLoaded applies the current colour and flag anyway.
        /// </summary>
        private static void FlashingAnimationAttributeChangedCallback(DependencyObject d,
                                                                      DependencyPropertyChangedEventArgs e)
        {
            var editingImageDisplay = d as EditingImageDisplay;
            if (editingImageDisplay == null || !editingImageDisplay.IsLoaded)
            {
                return;
            }
            editingImageDisplay.UpdateFlashingAnimation(editingImageDisplay.ImageSource,
                                                        editingImageDisplay.FlashingRectangle,
                                                        editingImageDisplay.FlashingColor,
                                                        editingImageDisplay.IsFlashingIfNoImage);
        }

        private static void FirstImageChangedCallback(DependencyObject dependencyObject,
                                                      DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var editingImageDisplay = dependencyObject as EditingImageDisplay;
            if (editingImageDisplay == null)
            {
                return;
            }

            var newValue = dependencyPropertyChangedEventArgs.NewValue as BitmapSource;
            // A non-frozen bitmap that is still downloading gets a DownloadCompleted handler and
            // is shown later. Any other value, including null, is shown at once.
            if (newValue != null && !newValue.IsFrozen && newValue.IsDownloading)
            {
                newValue.DownloadCompleted += editingImageDisplay.FirstImageSourceDownloadCompleted;
            }
            else
            {
                editingImageDisplay.UpdateFirstImage(newValue);
            }
        }

        private void FirstImageSourceDownloadCompleted(object sender, EventArgs eventArgs)
        {
            var newValue = sender as BitmapSource;
            if (newValue == null)
            {
                return;
            }

            // The handler is removed first, so each bitmap triggers it at most once.
            newValue.DownloadCompleted -= FirstImageSourceDownloadCompleted;
            // A bitmap replaced or cleared while downloading is not shown.
            if (newValue != ImageSource)
            {
                return;
            }
            UpdateFirstImage(newValue);
        }

        private void UpdateFirstImage(BitmapSource bmpSrc)
        {
            // Order matters: the source must be set before the fit reads its pixel size.
            // ResizeImages also clears measurements made at the old scale.
            UpdateImage(FirstImageContainer, bmpSrc);
            UpdateResizingFactor();
            ResizeImages();

            if (IsLoaded)
            {
                UpdateFlashingAnimation(bmpSrc, FlashingRectangle, FlashingColor, IsFlashingIfNoImage);
            }
            UpdateUserInputPermission();
        }

        private void FitImageToViewport()
        {
            // The factor is the smaller of the width and height ratios, capped at 1 so small
            // images are never enlarged. Example: viewport 800×600 and image 1600×900 give
            // min(0.5, 0.667, 1) = 0.5. A zero-sized viewport gives 0, which the setter raises to
            // 0.01.
            double viewportWidth = FirstScrollViewer.ViewportWidth;
            double viewportHeight = FirstScrollViewer.ViewportHeight;
            double fittedResizingFactor = 1;

            if (FirstImageContainer.Source != null)
            {
                int imageWidthInPixel = ((BitmapSource)FirstImageContainer.Source).PixelWidth;
                int imageHeightInPixel = ((BitmapSource)FirstImageContainer.Source).PixelHeight;
                fittedResizingFactor = Math.Min(Math.Min(viewportWidth / imageWidthInPixel, viewportHeight / imageHeightInPixel), 1d);
            }

            ResizingFactor = fittedResizingFactor;
        }

        private void ResizeImages()
        {
            // The size is derived from pixel counts, not from DPI-adjusted width, so a factor of 1
            // shows one display unit per image pixel.
            if (FirstImageContainer.Source != null)
            {
                int pixelWidth = ((BitmapSource)FirstImageContainer.Source).PixelWidth;
                int pixelHeight = ((BitmapSource)FirstImageContainer.Source).PixelHeight;
                FirstImageContainer.Width = ResizingFactor * pixelWidth;
                FirstImageContainer.Height = ResizingFactor * pixelHeight;
            }
            _measurementHandler.Clear();
        }

        private void RefreshImageEffect()
        {
            _brightnessContrastEffect.Brightness = _brightness;
            _brightnessContrastEffect.Contrast = _contrast;
        }

        public BitmapSource ImageSource
        {
            get { return (BitmapSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public bool IsFitImagesToViewOnResize
        {
            get { return (bool)GetValue(IsFitImagesToViewOnResizeProperty); }
            set { SetValue(IsFitImagesToViewOnResizeProperty, value); }
        }

        public double ResizingFactor
        {
            get { return _resizingFactor; }
            private set
            {
                // Clamps the value, e.g. 12 is stored as 10 and 0.005 as 0.01. Every assignment
                // resizes, even when the value does not change.
                if (value <= 0.01d)
                { _resizingFactor = 0.01d; }
                else if (value >= 10d)
                { _resizingFactor = 10d; }
                else
                { _resizingFactor = value; }

                ResizeImages();
            }
        }

        public double Brightness
        {
            get { return _brightness; }
            set
            {
                // Clamps to [-1, 1], so 1.5 is stored as 1. RefreshImageEffect then writes both
                // stored values into the shared effect.
                if (value <= BrightnessMinValue)
                { _brightness = BrightnessMinValue; }
                else if (value >= BrightnessMaxValue)
                { _brightness = BrightnessMaxValue; }
                else
                { _brightness = value; }

                _brightnessBindingHelper.Value = value;

                RefreshImageEffect();
            }
        }

        public double Contrast
        {
            get { return _contrast; }
            set
            {
                // Clamps to [0, 2], e.g. -0.3 is stored as 0, before the effect is refreshed.
                if (value <= ContrastMinValue)
                { _contrast = ContrastMinValue; }
                else if (value >= ContrastMaxValue)
                { _contrast = ContrastMaxValue; }
                else
                { _contrast = value; }
                _contrastBindingHelper.Value = value;

                RefreshImageEffect();
            }
        }

        public bool IsFlashingIfNoImage
        {
            get { return (bool)GetValue(IsFlashingIfNoImageProperty); }
            set { SetValue(IsFlashingIfNoImageProperty, value); }
        }

        public SolidColorBrush FlashingColor
        {
            get { return (SolidColorBrush)GetValue(FlashingColorProperty); }
            set { SetValue(FlashingColorProperty, value); }
        }

        #region Scroll Events

        private void ScrollViewerPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_isMeasuringActivated)
                return;
            var scrollViewer = sender as ScrollViewer;

            if (scrollViewer == null)
                return;
            scrollMousePoint = e.GetPosition(scrollViewer);
            hOff = scrollViewer.HorizontalOffset;
            vOff = scrollViewer.VerticalOffset;
            // Capturing the mouse keeps move events arriving while the pointer is dragged outside
            // the viewer.
            scrollViewer.CaptureMouse();
        }

        private void ScrollViewerPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_isMeasuringActivated)
                return;
            var scrollViewer = sender as ScrollViewer;
            if (scrollViewer == null)
                return;

            if (scrollViewer.IsMouseCaptured)
            {
                // The new offset is the start offset minus the mouse displacement. Example: start
                // offset 100 and a 30-unit drag to the right give 70, so the content follows the
                // mouse.
                scrollViewer.ScrollToHorizontalOffset(hOff + (scrollMousePoint.X - e.GetPosition(scrollViewer).X));
                scrollViewer.ScrollToVerticalOffset(vOff + (scrollMousePoint.Y - e.GetPosition(scrollViewer).Y));
            }
        }

        private void ScrollViewerPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isMeasuringActivated)
                return;
            (sender as ScrollViewer)?.ReleaseMouseCapture();
        }

        private void ScrollViewerPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Every key is marked handled in the preview phase, so arrow and page keys never
            // scroll the viewer.
            e.Handled = true;
        }

        private void CanvasMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Handled is set before the measuring check, so the wheel never scrolls the viewer,
            // even while measuring.
            e.Handled = true;

            if (_isMeasuringActivated)
                return;
            var canvas = sender as Canvas;
            if (canvas == null)
                return;
            var p = e.GetPosition(canvas);

            var oldH = FirstScrollViewer.HorizontalOffset;
            var oldV = FirstScrollViewer.VerticalOffset;
            var oldFactor = ResizingFactor;
            // Each notch scales the zoom by 1.05 or 0.95. The change is the ratio actually applied
            // after clamping, so at a limit it is 1 and the offsets stay put.
            var factor = e.Delta >= 0 ? 1.05 : 0.95;
            ResizingFactor *= factor;
            var change = ResizingFactor / oldFactor;

            // The offsets shift by how far point p moves under that ratio. Example: p.X = 200 and
            // a change of 1.05 give +10.
            var offsetX = p.X * change - p.X;
            var offsetY = p.Y * change - p.Y;

            FirstScrollViewer.ScrollToHorizontalOffset(oldH + offsetX);
            FirstScrollViewer.ScrollToVerticalOffset(oldV + offsetY);
        }

        #endregion

        #region Canvas Events

        private void CanvasPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var canvas = sender as Canvas;
            // The first click on a canvas starts a measurement using the image DPI and the current
            // zoom. The next click on that same canvas finalizes it and unchecks the toggle, which
            // ends measuring mode.
            if (!_isMeasuringActivated || canvas == null)
                return;
            // Clicks on another canvas are ignored while a measurement is in progress.
            if (_measurementHandler.IsStarted && canvas != _measurementHandler.ManagedCanvas)
                return;
            if (!_measurementHandler.IsStarted)
            {
                var startPoint = e.GetPosition(canvas);
                var dpiX = ImageSource.DpiX;
                var dpiY = ImageSource.DpiY;
                _measurementHandler.SetStartPoint(canvas, dpiX, dpiY, ResizingFactor, startPoint);

            }
            else
            {
                _measurementHandler.FinalizeLastEndPoint();
                MeasurementToggleButton.IsChecked = false;
            }
        }

        private void CanvasPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!(sender is Canvas canvas))
                return;
            // The end point follows the mouse only while a measurement is started and only on its
            // own canvas.
            if (!_measurementHandler.IsStarted || _measurementHandler.ManagedCanvas != canvas)
                return;
            _measurementHandler.UpdateEndPoint(e.GetPosition(canvas));
        }

        #endregion Canvas Events

        #region Adjustment Events

        /// <summary>
        /// Slider changes go back through the Brightness setter, so slider input is clamped like
        /// any other assignment.
        /// </summary>
        private void BrightnessPotiSliderValueChanged(object sender, EventArgs e)
        {
            var potiSlider = sender as PotiSliderBindingHelperVm;
            if (potiSlider != null)
            {
                Brightness = potiSlider.Value;
            }
        }

        private void ContrastPotiSliderValueChanged(object sender, EventArgs e)
        {
            var potiSlider = sender as PotiSliderBindingHelperVm;
            if (potiSlider != null)
            {
                Contrast = potiSlider.Value;
            }
        }

        #endregion

        #region Button Events

        private void MeasurementButtonChecked(object sender, RoutedEventArgs e)
        {
            _isMeasuringActivated = true;
        }

        private void MeasurementButtonUnchecked(object sender, RoutedEventArgs e)
        {
            // An unfinished measurement is cleared before measuring mode is left.
            if (_measurementHandler.IsStarted)
            {
                _measurementHandler.Clear();
            }
            _isMeasuringActivated = false;
        }

        private void PseudoColorsButtonChecked(object sender, RoutedEventArgs e)
        {
            // Each effect sits on its own container, so pseudo-colour, inversion and
            // brightness/contrast can be combined.
            FirstPseudoColorsEffectContainer.Effect = _pseudoColorsEffect;
        }

        private void PseudoColorsButtonUnchecked(object sender, RoutedEventArgs e)
        {
            FirstPseudoColorsEffectContainer.Effect = null;
        }

        private void InversionButtonChecked(object sender, RoutedEventArgs e)
        {
            FirstImageContainer.Effect = _inversionEffect;
        }

        private void InversionButtonUnchecked(object sender, RoutedEventArgs e)
        {
            FirstImageContainer.Effect = null;
        }

        #endregion

        #region Helpers

        private void UpdateImage(Image image, ImageSource imageSource)
        {
            // Width and Height come from the source's DPI-based size at first; ResizeImages later
            // replaces them with the zoomed pixel size. A null source leaves the old size in
            // place.
            image.Source = imageSource;

            if (imageSource != null)
            {
                image.Width = imageSource.Width;
                image.Height = imageSource.Height;
            }
        }

        private void UpdateUserInputPermission()
        {
            SetUserInputEnabled(ImageSource != null);
        }

        /// <summary>
        /// Fits the zoom for an image, or resets it to 1 when there is none.
        /// </summary>
        private void UpdateResizingFactor()
        {
            if (ImageSource != null)
            {
                FitImageToViewport();
            }

            if (ImageSource == null)
            {
                ResizingFactor = 1d;
            }
        }

        private void SetUserInputEnabled(bool isEnabled)
        {
            IncreaseSizeButton.IsEnabled = isEnabled;
            DecreaseSizeButton.IsEnabled = isEnabled;
            InversionToggleButton.IsEnabled = isEnabled;
            PseudoColorsToggleButton.IsEnabled = isEnabled;
            MeasurementToggleButton.IsEnabled = isEnabled;
            // With no image, the toolbar is disabled and the measurement toggle is unchecked,
            // which also leaves measuring mode.
            if (!isEnabled)
            {
                MeasurementToggleButton.IsChecked = false;
            }
            ContrastPotiSlider.IsEnabled = isEnabled;
            BrightnessPotiSlider.IsEnabled = isEnabled;
        }

        private void ScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (IsFitImagesToViewOnResize)
            {
                // Only viewport size changes trigger a refit; a plain change of scroll offset is
                // ignored.
                if (e.ViewportWidthChange != 0d || e.ViewportHeightChange != 0d)
                {
                    FitImageToViewport();
                }
            }
        }

        private void UpdateFlashingAnimation(ImageSource image, Rectangle flashingRectangle,
                                             SolidColorBrush flashingColor, bool isFlashingIfNoImage)
        {
            FlashingRectangle.Fill = flashingColor;
            // IsAnimated shows whether an animation currently drives the rectangle's opacity.
            var isFlashingAnimationRunning = DependencyPropertyHelper.GetValueSource(flashingRectangle, OpacityProperty)
                                                                     .IsAnimated;
            if (image == null && isFlashingIfNoImage)
            {
                // The storyboard is started only when it is not running or has stopped, so a
                // running fade is not restarted. Begin with isControllable true is what allows the
                // later GetCurrentState and Stop calls.
                if (!isFlashingAnimationRunning ||
                    _flashingOpacityStoryboard.GetCurrentState(flashingRectangle) == ClockState.Stopped)
                {
                    _flashingOpacityStoryboard.Begin(flashingRectangle, true);
                }
                flashingRectangle.Visibility = Visibility.Visible;
            }
            else
            {
                // When there is an image or flashing is turned off, a running animation is stopped
                // and the rectangle is hidden.
                if (isFlashingAnimationRunning &&
                    _flashingOpacityStoryboard.GetCurrentState(flashingRectangle) != ClockState.Stopped)
                {
                    _flashingOpacityStoryboard.Stop(flashingRectangle);
                }
            
                flashingRectangle.Visibility = Visibility.Collapsed;
            }
        }

        private Storyboard InitializeFlashingOpacityStoryboard()
        {
            // Opacity fades from 1 to 0 over 1.5 s and back again, repeating forever, for a 3 s
            // cycle.
            var flashingOpacityAnimation = new DoubleAnimation(1d, 0d, new Duration(new TimeSpan(0, 0, 0, 1, 500)))
                                           {
                                               AutoReverse = true,
                                               RepeatBehavior = RepeatBehavior.Forever,
                                           };
            Storyboard.SetTargetProperty(flashingOpacityAnimation, new PropertyPath(OpacityProperty));

            return new Storyboard
                   {
                       Children = { flashingOpacityAnimation }
                   };
        }
        #endregion
    }
}
