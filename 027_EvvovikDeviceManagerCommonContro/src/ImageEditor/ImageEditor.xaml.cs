using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VelnoLin.Fundamentals.UI.Controls;

namespace Evvovik.DeviceManager.Common.Controls.ImageEditor
{
	/// <summary>
	/// Interaction logic for ImageEditor.xaml
	/// </summary>
	public partial class ImageEditor : UserControl, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Identifies the ComparisonImage dependency property.
		/// </summary>
		public static readonly DependencyProperty ComparisonImageProperty = DependencyProperty.Register(
			"ComparisonImage",
			typeof(BitmapSource),
			typeof(ImageEditor),
			new PropertyMetadata(OnComparisonImageChanged));

		/// <summary>
		/// Identifies the Image dependency property.
		/// </summary>
		public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
			"Image",
			typeof(BitmapSource),
			typeof(ImageEditor),
			new PropertyMetadata(OnImageChanged));

		/// <summary>
		/// Identifies the ComparisonImageTitle dependency property.
		/// </summary>
		public static readonly DependencyProperty ComparisonImageTitleProperty = DependencyProperty.Register(
			"ComparisonImageTitle",
			typeof(string),
			typeof(ImageEditor),
			new PropertyMetadata(string.Empty));

		/// <summary>
		/// Identifies the ImageTitle dependency property.
		/// </summary>
		public static readonly DependencyProperty ImageTitleProperty = DependencyProperty.Register(
			"ImageTitle",
			typeof(string),
			typeof(ImageEditor),
			new PropertyMetadata(string.Empty));

		/// <summary>
		/// Identifies the Orientation dependency property.
		/// </summary>
		public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
			"Orientation",
			typeof(Orientation),
			typeof(ImageEditor),
			new PropertyMetadata(Orientation.Horizontal, ImageOrderChangedCallback));

		/// <summary>
		/// Identifies the FlashIfNoImage dependency property.
		/// </summary>
		public static readonly DependencyProperty FlashIfNoImageProperty = DependencyProperty.Register(
			"FlashIfNoImage",
			typeof(bool),
			typeof(ImageEditor),
			new PropertyMetadata(false));

		/// <summary>
		/// Identifies the FlashingColor dependency property.
		/// </summary>
		public static readonly DependencyProperty FlashingColorProperty = DependencyProperty.Register(
			"FlashingColor",
			typeof(SolidColorBrush),
			typeof(ImageEditor),
			new PropertyMetadata(Brushes.ForestGreen));

		/// <summary>
		/// Identifies the ShowRotationControls dependency property.
		/// </summary>
		public static readonly DependencyProperty ShowRotationControlsProperty = DependencyProperty.Register(
			"ShowRotationControls",
			typeof(bool),
			typeof(ImageEditor),
			new PropertyMetadata(true));

		/// <summary>
		/// Identifies the intention to keep the editors images adjusted to the editors zoom box. 
		/// </summary>
		public static readonly DependencyProperty FitImagesToViewOnResizeProperty = DependencyProperty.Register(
			"FitImagesToViewOnResize",
			typeof(bool),
			typeof(ImageEditor),
			new PropertyMetadata(true, FitImagesToViewOnResizePropertyChangedCallback));

		/// <summary>
		/// Identifies the ComparisonImageIcon dependency property.
		/// </summary>
		public static readonly DependencyProperty ComparisonImageIconProperty = DependencyProperty.Register(
			"ComparisonImageIcon",
			typeof(Brush),
			typeof(ImageEditor),
			new PropertyMetadata(null));

		/// <summary>
		/// Identifies the ImageIcon dependency property.
		/// </summary>
		public static readonly DependencyProperty ImageIconProperty = DependencyProperty.Register(
			"ImageIcon",
			typeof(Brush),
			typeof(ImageEditor),
			new PropertyMetadata(null));

		/// <summary>
		/// Identifies the EditorMode dependency property.
		/// </summary>
		public static readonly DependencyProperty EditorModeProperty = DependencyProperty.Register(
			"EditorMode",
			typeof(EditorModes),
			typeof(ImageEditor),
			new PropertyMetadata(EditorModes.Single, OnEditorModeChanged));

		/// <summary>
		/// The minimum contrast value of the image.
		/// </summary>
		public const double CONTRAST_MIN_VALUE = 0;
		/// <summary>
		/// The maximum contrast value of the image.
		/// </summary>
		public const double CONTRAST_MAX_VALUE = 2.0;
		/// <summary>
		/// The default contrast value of the image.
		/// </summary>
		public const double CONTRAST_DEFAULT_VALUE = 1.0;

		/// <summary>
		/// The minimum brightness value of the image.
		/// </summary>
		public const double BRIGHTNESS_MIN_VALUE = -1.0;
		/// <summary>
		/// The maximum brightness value of the image.
		/// </summary>
		public const double BRIGHTNESS_MAX_VALUE = 1.0;
		/// <summary>
		/// The default brightness value of the image.
		/// </summary>
		public const double BRIGHTNESS_DEFAULT_VALUE = 0.0;

		private double _brightness;
		private Matrix _contentMatrix;
		private double _contrast;
		private bool _isInversionActive;
		private bool _isMeasurementActivated;
		private bool _isPseudoColorsActive;
		private int _numRotations;
		private bool _isToolBarEnabled;
		private bool _isImageLoaded;
		private bool _isZoomEnabled;

		/// <summary>
		/// Creates a new instance of a <see cref="ImageEditor"/>
		/// </summary>
		public ImageEditor()
		{
			// InitializeComponent must run first because ConfigureSingleMode uses the named grids
			// and zoom box from the XAML.
			InitializeComponent();

			// Apply default control state
			Contrast = CONTRAST_DEFAULT_VALUE;
			// Called directly because EditorMode already has Single as its default and so raises
			// no change callback.
			ConfigureSingleMode();
		}

		/// <summary>
		/// Gets or sets the editors mode.
		/// </summary>
		public EditorModes EditorMode
		{
			get => (EditorModes) GetValue(EditorModeProperty);
			set => SetValue(EditorModeProperty, value);
		}

		/// <summary>
		/// Gets or sets the comparison images icon brush.
		/// </summary>
		public Brush ComparisonImageIcon
		{
			get => (Brush) GetValue(ComparisonImageIconProperty);
			set => SetValue(ComparisonImageIconProperty, value);
		}

		/// <summary>
		/// Gets or sets the images icon brush.
		/// </summary>
		public Brush ImageIcon
		{
			get => (Brush) GetValue(ImageIconProperty);
			set => SetValue(ImageIconProperty, value);
		}

		/// <summary>
		/// Gets or sets the intention to keep the editors images adjusted to the editors size. 
		/// </summary>
		public bool FitImagesToViewOnResize
		{
			get => (bool) GetValue(FitImagesToViewOnResizeProperty);
			set => SetValue(FitImagesToViewOnResizeProperty, value);
		}

		/// <summary>
		/// Gets or sets whether the editor should flash if there is no image.
		/// </summary>
		public bool FlashIfNoImage
		{
			get => (bool) GetValue(FlashIfNoImageProperty);
			set => SetValue(FlashIfNoImageProperty, value);
		}

		/// <summary>
		/// Gets or sets the editors flashing color.
		/// </summary>
		public SolidColorBrush FlashingColor
		{
			get => (SolidColorBrush) GetValue(FlashingColorProperty);
			set => SetValue(FlashingColorProperty, value);
		}

		/// <summary>
		/// Gets or sets the comparison <see cref="BitmapSource"/>.
		/// </summary>
		public BitmapSource ComparisonImage
		{
			get => (BitmapSource) GetValue(ComparisonImageProperty);
			set => SetValue(ComparisonImageProperty, value);
		}

		/// <summary>
		/// Gets or sets the corresponding <see cref="BitmapSource"/>.
		/// </summary>
		public BitmapSource Image
		{
			get => (BitmapSource) GetValue(ImageProperty);
			set => SetValue(ImageProperty, value);
		}

		/// <summary>
		/// Gets or sets the title for the comparison image.
		/// </summary>
		public string ComparisonImageTitle
		{
			get => (string) GetValue(ComparisonImageTitleProperty);
			set => SetValue(ComparisonImageTitleProperty, value);
		}

		/// <summary>
		/// Gets or sets the title for the image.
		/// </summary>
		public string ImageTitle
		{
			get => (string) GetValue(ImageTitleProperty);
			set => SetValue(ImageTitleProperty, value);
		}

		/// <summary>
		/// Gets or sets the <see cref="ImageEditor"/>'s image display orientation. Only applies if <see cref="EditorMode"/> is not <see cref="EditorModes.Single"/>.
		/// </summary>
		public Orientation Orientation
		{
			get => (Orientation) GetValue(OrientationProperty);
			set => SetValue(OrientationProperty, value);
		}

		/// <summary>
		/// Gets or sets whether display rotation and flip tools should be displayed.
		/// </summary>
		public bool ShowRotationControls
		{
			get => (bool) GetValue(ShowRotationControlsProperty);
			set => SetValue(ShowRotationControlsProperty, value);
		}

		/// <summary>
		/// Gets or sets whether measurements are active.
		/// </summary>
		public bool IsMeasurementActivated
		{
			get => _isMeasurementActivated;
			set
			{
				// Measurement and zoom exclude each other, so turning measurement on disables the
				// zoom buttons and turning it off enables them again. This only runs when the
				// value actually changes.
				if (SetProperty(ref _isMeasurementActivated, value)) IsZoomEnabled = !IsMeasurementActivated;
			}
		}

		/// <summary>
		/// Gets or sets if the image is inverted.
		/// </summary>
		public bool IsInversionActive
		{
			get => _isInversionActive;
			set => SetProperty(ref _isInversionActive, value);
		}

		/// <summary>
		/// Gets or sets if the pseudo colors are active.
		/// </summary>
		public bool IsPseudoColorsActive
		{
			get => _isPseudoColorsActive;
			set => SetProperty(ref _isPseudoColorsActive, value);
		}

		/// <summary>
		/// Gets or sets the images current brightness value.
		/// </summary>
		public double Brightness
		{
			get => _brightness;
			set => SetProperty(ref _brightness, value);
		}

		/// <summary>
		/// Gets or sets the editors current contrast value.
		/// </summary>
		public double Contrast
		{
			get => _contrast;
			set => SetProperty(ref _contrast, value);
		}

		/// <summary>
		/// Gets or sets the editors current content matrix.
		/// </summary>
		public Matrix ContentMatrix
		{
			get => _contentMatrix;
			set
			{
				// Zoom is read from M11 of this matrix, so bindings to Zoom are told to refresh
				// whenever the matrix changes.
				if (SetProperty(ref _contentMatrix, value)) RaisePropertyChanged(nameof(Zoom));
			}
		}

		/// <summary>
		/// Gets or sets whether the zoom slider is available in the tool bar.
		/// </summary>
		public bool IsZoomEnabled
		{
			get => _isZoomEnabled;
			set => SetProperty(ref _isZoomEnabled, value);
		}

		/// <summary>
		/// Gets or sets whether the editors toolbar is visible.
		/// </summary>
		public bool IsToolBarEnabled
		{
			get => _isToolBarEnabled;
			set => SetProperty(ref _isToolBarEnabled, value);
		}

		/// <summary>
		/// Gets or sets whether an image has been loaded into the editor.
		/// </summary>
		public bool IsImageLoaded
		{
			get => _isImageLoaded;
			set => SetProperty(ref _isImageLoaded, value);
		}

		/// <summary>
		/// Gets the editors current zoom value.
		/// </summary>
		public double Zoom => ContentMatrix.M11;

		/// <summary>
		/// Restores the editor to the default state.
		/// </summary>
		public void ResetModifications()
		{
			// Measurement is cleared before IsZoomEnabled is set, because the measurement setter
			// also writes IsZoomEnabled.
			IsInversionActive = false;
			IsPseudoColorsActive = false;
			IsMeasurementActivated = false;
			IsZoomEnabled = true;

			Contrast = CONTRAST_DEFAULT_VALUE;
			Brightness = BRIGHTNESS_DEFAULT_VALUE;

			// Only the main zoom box is fitted here; the comparison zoom box keeps its current
			// zoom.
			ZoomCommands.Uniform.Execute(null, MainZoomBox);
			ResetRotation();
		}

		private static void FitImagesToViewOnResizePropertyChangedCallback(DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			if (d is ImageEditor editor) editor.FitImagesToView();
		}


		private static void OnEditorModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is ImageEditor editor) editor.HandleEditorMode((EditorModes) e.NewValue);
		}

		private void HandleEditorMode(EditorModes editorMode)
		{
			// Any mode other than Single or Comparison leaves the layout unchanged.
			if (editorMode == EditorModes.Single) ConfigureSingleMode();

			if (editorMode == EditorModes.Comparison) ConfigureComparisonMode();
		}

		private void ConfigureComparisonMode()
		{
			ComparisonImageGrid.Visibility = Visibility.Visible;

			// Placement is read from the current Orientation, because changes to Orientation made
			// while in Single mode are ignored by HandleEditorOrientation.
			HandleEditorOrientation(Orientation);
			ZoomCommands.Uniform.Execute(null, MainZoomBox);
		}

		/// <summary>
		/// The main image grid spans all three columns and rows of the host grid so it fills the
		/// whole area while the comparison grid is collapsed.
		/// </summary>
		private void ConfigureSingleMode()
		{
			ComparisonImageGrid.Visibility = Visibility.Collapsed;
			Grid.SetColumn(ImageGrid, 0);
			Grid.SetColumnSpan(ImageGrid, 3);
			Grid.SetRow(ImageGrid, 0);
			Grid.SetRowSpan(ImageGrid, 3);
			ZoomCommands.Uniform.Execute(null, MainZoomBox);
		}

		private static void OnComparisonImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{

			if (d is ImageEditor editor)
			{
				// If no image has been set, clear the display.
				if (!(e.NewValue is BitmapSource source))
				{
					editor.NoComparisonImageLoaded();
					return;
				}

				// If the BitmapSource is a downloading type, download completed handler must fire to refresh the image.
				if (!source.IsFrozen && source.IsDownloading)
				{
					// The handler is created unfrozen-and-downloading only; it unhooks itself on
					// completion so the source keeps no reference to this editor afterwards. If
					// the download fails, DownloadCompleted never fires and the display stays as
					// it was.
					EventHandler handler = null;
					handler = delegate(object sender, EventArgs args)
					{
						if (!(sender is BitmapSource downloadedSource)) return;
						downloadedSource.DownloadCompleted -= handler;
						if (editor.ComparisonImage == downloadedSource) editor.ComparisonImageLoaded();
					};
					source.DownloadCompleted += handler;
				}
				else
					editor.ComparisonImageLoaded();
			}
		}

		private static void OnImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is ImageEditor editor)
			{
				// If no image has been set, clear the display.
				if (!(e.NewValue is BitmapSource source))
				{
					editor.NoImageLoaded();
					return;
				}

				// If the BitmapSource is a downloading type, download completed handler must fire to refresh the image.
				if (!source.IsFrozen && source.IsDownloading)
				{
					EventHandler handler = null;
					handler = delegate(object sender, EventArgs args)
					{
						if (!(sender is BitmapSource downloadedSource)) return;
						downloadedSource.DownloadCompleted -= handler;
						if (editor.Image == downloadedSource) editor.ImageLoaded();
					};
					source.DownloadCompleted += handler;
				}
				else
					editor.ImageLoaded();
			}
		}

		private static void ImageOrderChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!(d is ImageEditor editor)) return;

			editor.HandleEditorOrientation((Orientation) e.NewValue);
		}

		private void HandleEditorOrientation(Orientation type)
		{
			// In Single mode ConfigureSingleMode owns the placement, and moving the grids here
			// would undo it.
			if (EditorMode == EditorModes.Single) return;

			switch (type)
			{
				// Side by side: comparison in the left column, main image in the right one, the
				// middle Auto column sits between them.
				case Orientation.Horizontal:
					Grid.SetColumn(ComparisonImageGrid, 0);
					Grid.SetColumnSpan(ComparisonImageGrid, 1);
					Grid.SetRow(ComparisonImageGrid, 0);
					Grid.SetRowSpan(ComparisonImageGrid, 3);

					Grid.SetColumn(ImageGrid, 2);
					Grid.SetColumnSpan(ImageGrid, 1);
					Grid.SetRow(ImageGrid, 0);
					Grid.SetRowSpan(ImageGrid, 3);
					break;
				// Stacked: comparison in the top row, main image in the bottom one, each spanning
				// all three columns.
				case Orientation.Vertical:
					Grid.SetColumn(ComparisonImageGrid, 0);
					Grid.SetColumnSpan(ComparisonImageGrid, 3);
					Grid.SetRow(ComparisonImageGrid, 0);
					Grid.SetRowSpan(ComparisonImageGrid, 1);

					Grid.SetColumn(ImageGrid, 0);
					Grid.SetColumnSpan(ImageGrid, 3);
					Grid.SetRow(ImageGrid, 2);
					Grid.SetRowSpan(ImageGrid, 1);
					break;
			}
		}

		/// <summary>
		/// Gray16 images are converted to 8 bit on a worker thread while the spinner shows; other
		/// formats are shown as they are. Because the method is async void, an exception from the
		/// conversion is raised on the dispatcher after the finally block has hidden the spinner,
		/// and the zoom fit below is then skipped.
		/// </summary>
		private async void ComparisonImageLoaded()
		{
			if (ComparisonImage.Format == PixelFormats.Gray16)
				try
				{
					var image = ComparisonImage;
					var converter = new BitmapSourceConverter(image);

					ComparisonImageBusySpinner.Visibility = Visibility.Visible;

					// The converter is built on the UI thread from the source, and only the
					// conversion itself runs on the worker thread; a replaced image's result is not shown.
					var converted = await Task.Run(() => converter.NormalizeTiffTo8BitImage());
					if (image == ComparisonImage) ComparisonImageContainer.Source = converted;
				}
				finally
				{
					ComparisonImageBusySpinner.Visibility = Visibility.Collapsed;
				}
			else
				ComparisonImageContainer.Source = ComparisonImage;


			// Fitting runs after the source is set so the zoom box measures the new image size.
			ZoomCommands.Uniform.Execute(null, ComparisonImageZoomBox);
		}

		private void NoComparisonImageLoaded()
		{
			ComparisonImageContainer.Source = null;
		}

		/// <summary>
		/// Toolbar, zoom and the loaded flag are raised before the conversion starts, so the
		/// toolbar is usable and the missing-image frame stops flashing while the spinner still
		/// shows.
		/// </summary>
		private async void ImageLoaded()
		{
			IsToolBarEnabled = true;
			IsZoomEnabled = true;
			IsImageLoaded = true;
			// If Image is replaced while a conversion is running, only the conversion for the
			// current Image sets ImageContainer.Source.
			if (Image.Format == PixelFormats.Gray16)
				try
				{
					var image = Image;
					var converter = new BitmapSourceConverter(image);

					ImageBusySpinner.Visibility = Visibility.Visible;

					var converted = await Task.Run(() => converter.NormalizeTiffTo8BitImage());
					if (image == Image) ImageContainer.Source = converted;
				}
				finally
				{
					ImageBusySpinner.Visibility = Visibility.Collapsed;
				}
			else
				ImageContainer.Source = Image;

			ZoomCommands.Uniform.Execute(null, MainZoomBox);
		}

		/// <summary>
		/// Clearing IsImageLoaded starts the flashing frame when FlashIfNoImage is set, through the
		/// style trigger on the rectangle.
		/// </summary>
		private void NoImageLoaded()
		{
			IsToolBarEnabled = false;
			IsZoomEnabled = false;
			IsImageLoaded = false;
			ImageContainer.Source = null;
		}

		private void OnRevertModifications(object sender, RoutedEventArgs e)
		{
			ResetModifications();
		}

		private void ImageEditor_OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			FitImagesToView();
		}

		private void FitImagesToView()
		{
			// When fitting is disabled, resizing keeps the current zoom. Enabling the property
			// triggers an immediate fit through its callback.
			if (!FitImagesToViewOnResize)
				return;

			ZoomCommands.Uniform.Execute(null, MainZoomBox);
		}

		private void OnRotateCounterClockwiseButtonClick(object sender, RoutedEventArgs e)
		{
			if (Image == null) return;

			var centerX = ImageContainer.Width * 0.5;
			var centerY = ImageContainer.Height * 0.5;

			// Adding 3 modulo 4 steps back one quarter turn without going negative, e.g. 0 becomes
			// 3, which is 270 degrees.
			_numRotations = (_numRotations + 3) % 4;

			// The rotation is applied as a layout transform so the zoom box lays out the rotated
			// bounds. The centre values come from Width and Height, which are NaN unless set
			// explicitly on the container.
			ImageContainer.LayoutTransform = new RotateTransform(_numRotations * 90, centerX, centerY);
		}

		private void OnRotateClockwiseButtonClick(object sender, RoutedEventArgs e)
		{
			if (Image == null) return;

			var centerX = ImageContainer.Width * 0.5;
			var centerY = ImageContainer.Height * 0.5;

			// The count stays in 0 to 3, so the angle is always 0, 90, 180 or 270 degrees.
			_numRotations = (_numRotations + 1) % 4;

			ImageContainer.LayoutTransform = new RotateTransform(_numRotations * 90, centerX, centerY);
		}

		private void ResetRotation()
		{
			_numRotations = 0;
			// A default RotateTransform has angle 0, which is the same as no rotation.
			ImageContainer.LayoutTransform = new RotateTransform();
		}

		#region INotifyPropertyChanged

		private bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
		{
			// Equals boxes value types, so a struct like Matrix is compared by value and an
			// unchanged assignment raises no notification.
			if (Equals(storage, value)) return false;
			storage = value;
			RaisePropertyChanged(propertyName);
			return true;
		}

		/// <summary>
		/// Notifies client that a property value has changed.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises <see cref="PropertyChanged"/>.
		/// </summary>
		/// <param name="propertyName">The name of the changed property.</param>
		protected virtual void RaisePropertyChanged(string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
