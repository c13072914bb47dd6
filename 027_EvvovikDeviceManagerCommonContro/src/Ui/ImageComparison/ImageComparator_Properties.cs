/*
 * Defines the allowed ranges of the image adjustments and the properties that keep zoom,
 * brightness and contrast inside them, each passing its change on to the images.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Evvovik.DeviceManager.Common.Controls.Effects;
using VelnoLin.Fundamentals.UI.Controls;

namespace Evvovik.DeviceManager.Common.Controls.Ui.ImageComparison
{
	public partial class ImageComparator
	{
		#region Properties
		// Image
		public const double ContrastMinValue = 0.0;
		public const double ContrastMaxValue = 2.0;
		public const double ContrastDefaultValue = 1.0;
		/// <summary>
		/// Brightness runs from -1 to 1 around a neutral 0; contrast runs from 0 to 2 around a
		/// neutral 1.
		/// </summary>
		public const double BrightnessMinValue = -1.0;
		public const double BrightnessMaxValue = 1.0;
		public const double BrightnessDefaultValue = 0.0;

		public double ResizingFactor
		{
			get
			{
				return _resizingFactor;
			}
			private set
			{
				// An unchanged value skips resizing. Any other value is clamped to the range 0.01
				// to 10 (12 becomes 10) before both images are resized.
				if (value == _resizingFactor) { return; }
				if (value <= 0.01) { _resizingFactor = 0.01; }
				else if (value >= 10) { _resizingFactor = 10; }
				else {_resizingFactor = value;}
				ResizeImages();
			}
		}

		public double Brightness
		{
			get
			{
				return _brightness;
			}
			set
			{
				// Clamps to the brightness range, so 1.5 is stored as 1.
				if (value <= BrightnessMinValue)
					_brightness = BrightnessMinValue;
				else if (value >= BrightnessMaxValue)
					_brightness = BrightnessMaxValue;
				else
					_brightness = value;
				_brightnessBindingHelper.Value = value;
				RefreshImageEffect();
			}
		}

		public double Contrast
		{
			get
			{
				return _contrast;
			}
			set
			{
				if (value <= ContrastMinValue)
					_contrast = ContrastMinValue;
				else if (value >= ContrastMaxValue)
					_contrast = ContrastMaxValue;
				else
					_contrast = value;
				_contrastBindingHelper.Value = value;
				RefreshImageEffect();
			}
		}
		#endregion
	}
}
