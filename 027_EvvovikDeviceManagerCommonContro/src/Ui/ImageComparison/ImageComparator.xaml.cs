using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using Evvovik.DeviceManager.Common.Controls.Effects;

namespace Evvovik.DeviceManager.Common.Controls.Ui.ImageComparison
{
	/// <summary>
	/// A two-picture comparator for bitmaps. 
	/// </summary>
	[Obsolete("Use the ImageEditor component instead.")]
	public partial class ImageComparator : UserControl
	{
		/// <summary>
		/// The arrangement of the two bitmaps.
		/// </summary>
		public enum ImageOrderType
		{
			LeftRight,
			TopDown
		}

		#region Constructor
		/// <summary>
		/// Builds everything that the XAML handlers and the dependency property callbacks can touch
		/// before InitializeComponent runs, because setting properties from XAML can fire those
		/// callbacks early.
		/// </summary>
		public ImageComparator()
		{
			_measurementHandler = new MeasurementHandler();
			// The storyboard is shared by every call to UpdateFlashingAnimation and is always
			// begun and stopped against the rectangle passed in.
			_flashingOpacityStoryboard = InitializeFlashingOpacityStoryboard();

			// The fields are seeded before the binding helpers so the sliders and the effect start
			// from the same defaults.
			_brightness = BrightnessDefaultValue;
			_contrast = ContrastDefaultValue;

			_brightnessBindingHelper = new PotiSliderBindingHelperVm { Value = _brightness };
			// ValueChanged is wired only after Value is set, so the initial assignment does not
			// route back through the Brightness setter.
			_brightnessBindingHelper.ValueChanged += BrightnessPotiSliderValueChanged;
			_contrastBindingHelper = new PotiSliderBindingHelperVm { Value = _contrast };
			_contrastBindingHelper.ValueChanged += ContrastPotiSliderValueChanged;

			// One effect instance is shared by both images, so a single brightness or contrast
			// change updates both images together.
			_brightnessContrastEffect = new BrightnessContrastEffect { Brightness = _brightness, Contrast = _contrast };
			_pseudoColorsEffect = new PseudoColorsEffect();
			_inversionEffect = new InversionEffect();

			Loaded += OnLoaded;
			// The named elements only exist after InitializeComponent, so the slider DataContexts
			// have to be set after it.
			InitializeComponent();

			BrightnessPotiSlider.DataContext = _brightnessBindingHelper;
			ContrastPotiSlider.DataContext = _contrastBindingHelper;
		}

		private Storyboard InitializeFlashingOpacityStoryboard()
		{
			// Opacity goes from 1 to 0 over 1.5 s and then reverses, forever, which gives a 3 s
			// full flash cycle.
			var opacityAnimation = new DoubleAnimation(1, 0, new Duration(new TimeSpan(0, 0, 0, 1, 500)))
			{
				AutoReverse = true,
				RepeatBehavior = RepeatBehavior.Forever
			};
			// No target element is set here, so Begin and Stop must always pass the rectangle as
			// the containing object.
			Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(OpacityProperty));

			var storyboard = new Storyboard();
			storyboard.Children.Add(opacityAnimation);
			return storyboard;
		}

		/// <summary>
		/// Effects, fitting and flashing wait for Loaded because the viewport sizes are zero and
		/// the animation cannot run before layout.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
		{
			FirstBrightnessContrastEffectContainer.Effect = _brightnessContrastEffect;
			SecondBrightnessContrastEffectContainer.Effect = _brightnessContrastEffect;
			// Fitting uses the live viewport size, so it only gives a sensible factor once the
			// control has been laid out.
			FitImagesToViewport();
			// This covers a SecondImage set before load, because UpdateSecondImage skips the
			// animation until IsLoaded is true.
			UpdateFlashingAnimation(SecondImage, SecondFlashingRectangle, SecondFlashingColor, IsFlashingIfNoSecondImage);
		}
		#endregion

		#region Properties
		/// <summary>
		/// The first bitmap to compare.
		/// </summary>
		public static readonly DependencyProperty FirstImageProperty = DependencyProperty.Register("FirstImage", typeof(BitmapSource), typeof(ImageComparator), new PropertyMetadata(FirstImageChangedCallback));

		/// <summary>
		/// The second bitmap to compare.
		/// </summary>
		public static readonly DependencyProperty SecondImageProperty = DependencyProperty.Register("SecondImage", typeof(BitmapSource), typeof(ImageComparator), new PropertyMetadata(SecondImageChangedCallback));

		/// <summary>
		/// The text to write above the first bitmap.
		/// </summary>
		public static readonly DependencyProperty FirstImageTextProperty = DependencyProperty.Register("FirstImageText", typeof(string), typeof(ImageComparator), new PropertyMetadata(null, FirstImageTextChangedCallback));

		/// <summary>
		/// The text to write above the second bitmap.
		/// </summary>
		public static readonly DependencyProperty SecondImageTextProperty = DependencyProperty.Register("SecondImageText", typeof(string), typeof(ImageComparator), new PropertyMetadata(null, SecondImageTextChangedCallback));

		/// <summary>
		/// The color used to flash the border of the second image, if there is no second picture to compare with.
		/// </summary>
		public static readonly DependencyProperty SecondFlashingColorProperty = DependencyProperty.Register("SecondFlashingColor", typeof(SolidColorBrush), typeof(ImageComparator), new PropertyMetadata(Brushes.Green, SecondFlashingAnimationAttributeChangedCallback));

		/// <summary>
		/// This property tells whether the user should be warned about the absence of the second bitmap to compare.
		/// </summary>
		public static readonly DependencyProperty IsFlashingIfNoSecondImageProperty = DependencyProperty.Register("IsFlashingIfNoSecondImage", typeof(bool), typeof(ImageComparator), new PropertyMetadata(true, SecondFlashingAnimationAttributeChangedCallback));

		/// <summary>
		/// This property indicates whether the first image should be shown on top of the second, or vice versa.
		/// </summary>
		public static readonly DependencyProperty ImageOrderProperty = DependencyProperty.Register("ImageOrder", typeof(ImageOrderType), typeof(ImageComparator), new PropertyMetadata(ImageOrderType.LeftRight, ImageOrderChangedCallback));

		/// <summary>
		/// This property tells whether the bitmaps should resized to fit in the view whenever its size changes.
		/// </summary>
		public static readonly DependencyProperty IsFitImagesToViewOnResizeProperty = DependencyProperty.Register("IsFitImagesToViewOnResize", typeof(bool), typeof(ImageComparator), new PropertyMetadata(true));

		/// <summary>
		/// This property controls whether the rotation tool should be visible or not for the second image (<see cref="SecondImage"/>).
		/// </summary>
		public static readonly DependencyProperty IsShowRotationToolForSecondImageProperty = DependencyProperty.Register("IsShowRotationToolForSecondImage", typeof(bool), typeof(ImageComparator), new PropertyMetadata(true, IsShowRotationToolForSecondImageChangedCallback));

		/// <summary>
		/// The first bitmap to compare, to assign to the <see cref="ImageComparator"/> with the same name as this property.
		/// </summary>
		public BitmapSource FirstImage
		{
			// The cast is safe because the property type is registered as BitmapSource.
			get { return (BitmapSource)GetValue(FirstImageProperty); }
			set { SetValue(FirstImageProperty, value); }
		}

		/// <summary>
		/// The second bitmap to compare, to assign to the <see cref="ImageComparator"/> with the same name as this property.
		/// </summary>
		public BitmapSource SecondImage
		{
			// A null value here turns on the flashing rectangle when IsFlashingIfNoSecondImage is
			// true, and UpdateUserInputPermission also disables every tool.
			get { return (BitmapSource)GetValue(SecondImageProperty); }
			set { SetValue(SecondImageProperty, value); }
		}

		/// <summary>
		/// The text to write above the first bitmap, to assign to the <see cref="ImageComparator"/> with the same name as this property.
		/// </summary>
		public string FirstImageText
		{
			get { return (string)GetValue(FirstImageTextProperty); }
			set { SetValue(FirstImageTextProperty, value); }
		}

		/// <summary>
		/// The text to write above the second bitmap, to assign to the <see cref="ImageComparator"/> with the same name as this property.
		/// </summary>
		public string SecondImageText
		{
			get { return (string)GetValue(SecondImageTextProperty); }
			set { SetValue(SecondImageTextProperty, value); }
		}

		/// <summary>
		/// The color used to flash the border of the second image, if there is no second picture to compare with, to assign to the <see cref="ImageComparator"/> with the same name as this property.
		/// </summary>
		public SolidColorBrush SecondFlashingColor
		{
			get { return (SolidColorBrush)GetValue(SecondFlashingColorProperty); }
			set { SetValue(SecondFlashingColorProperty, value); }
		}

		/// <summary>
		/// This property indicates whether the first image should be shown on top of the second, or vice versa, to assign to the <see cref="ImageComparator"/> with the same name as this property.
		/// </summary>
		public ImageOrderType ImageOrder
		{
			get { return (ImageOrderType)GetValue(ImageOrderProperty); }
			set { SetValue(ImageOrderProperty, value); }
		}

		/// <summary>
		/// This property tells whether the user should be warned about the absence of the second bitmap to compare, to assign to the <see cref="ImageComparator"/> with the same name as this property.
		/// </summary>
		public bool IsFlashingIfNoSecondImage
		{
			get { return (bool)GetValue(IsFlashingIfNoSecondImageProperty); }
			set { SetValue(IsFlashingIfNoSecondImageProperty, value); }
		}

		/// <summary>
		/// This property tells whether the bitmaps should resized to fit in the view whenever its size changes, to assign to the <see cref="ImageComparator"/> with the same name as this property.
		/// </summary>
		public bool IsFitImagesToViewOnResize
		{
			get { return (bool)GetValue(IsFitImagesToViewOnResizeProperty); }
			set { SetValue(IsFitImagesToViewOnResizeProperty, value); }
		}

		/// <summary>
		/// This property controls whether the rotation tool should be visible or not for the second image (<see cref="SecondImage"/>), to assign to the <see cref="ImageComparator"/> with the same name as this property.
		/// </summary>
		public bool IsShowRotationToolForSecondImage
		{
			get { return (bool)GetValue(IsShowRotationToolForSecondImageProperty); }
			set { SetValue(IsShowRotationToolForSecondImageProperty, value); }
		}
	#endregion
	}
}
