/*
 * Holds the comparator's state and keeps the image elements in step with it. Setting FirstImage or
 * SecondImage goes through a callback that waits for a bitmap that is still downloading. It then
 * shows the image, refits the zoom, resizes both elements and updates which tools are enabled.
 * FitImagesToViewport picks one ResizingFactor for both images, and ResizeImages applies it to
 * their pixel sizes and discards any measurement. The other callbacks copy captions, grid
 * placement and rotation-tool visibility to the named elements, and the rotate buttons turn only
 * the second image, in quarter turns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using Evvovik.DeviceManager.Common.Controls.Effects;
using VelnoLin.Fundamentals.UI.Controls;

namespace Evvovik.DeviceManager.Common.Controls.Ui.ImageComparison
{
	public partial class ImageComparator
	{
		#region Fields
		/// <summary>
		/// Shared zoom of both images, kept between 0.01 and 10 by the ResizingFactor setter.
		/// </summary>
		private double _resizingFactor = 1;

		/// <summary>
		/// Each effect is created once and shared by both images, so changing a parameter changes
		/// both.
		/// </summary>
		private readonly BrightnessContrastEffect _brightnessContrastEffect;
		private readonly PseudoColorsEffect _pseudoColorsEffect;
		private readonly InversionEffect _inversionEffect;
		private readonly MeasurementHandler _measurementHandler;
		private readonly Storyboard _flashingOpacityStoryboard;
		private readonly PotiSliderBindingHelperVm _brightnessBindingHelper;
		private readonly PotiSliderBindingHelperVm _contrastBindingHelper;

		/// <summary>
		/// Set by MainGridSizeChanged and cleared by the next SecondScrollViewerScrollChanged.
		/// </summary>
		private bool _isMajorSizeChange;

		private double _brightness;
		private double _contrast;
		/// <summary>
		/// Quarter turns of the second image, kept in the range 0 to 3.
		/// </summary>
		private int _numRotations;

		/// <summary>
		/// Tracks the measurement toggle; while it is true, drag and wheel leave the view alone and
		/// canvas clicks measure.
		/// </summary>
		private bool _isMeasuringActivated;
		#endregion

		#region Minor Events Handlers
		private void IncreaseSizeButtonClick(object sender, RoutedEventArgs e)
		{
			// Steps by an absolute 0.01, unlike the 5 percent wheel steps; the setter clamps the
			// result.
			ResizingFactor += 0.01;
		}

		private void DecreaseSizeButtonClick(object sender, RoutedEventArgs e)
		{
			ResizingFactor -= 0.01;
		}

		private void RotateClockwiseButtonClick(object sender, RoutedEventArgs e)
		{
			if (SecondImage == null) { return; }
			// Half the element size, passed as the rotation centre.
			double w2 = SecondImageContainer.Width * 0.5;
			double h2 = SecondImageContainer.Height * 0.5;
			// Turns clockwise by one quarter and wraps from 3 back to 0.
			_numRotations = (_numRotations + 1) % 4;
			// Applied as a LayoutTransform, so layout reserves the rotated bounds; at 90 degrees,
			// for example, width and height swap.
			SecondImageContainer.LayoutTransform = new RotateTransform(_numRotations * 90, w2, h2);
		}

		private void RotateCounterClockwiseButtonClick(object sender, RoutedEventArgs e)
		{
			if (SecondImage == null) { return; }
			double w2 = SecondImageContainer.Width * 0.5;
			double h2 = SecondImageContainer.Height * 0.5;
			// Adding 3 modulo 4 steps back one quarter without going negative: from 0 it gives 3,
			// which is 270 degrees.
			_numRotations = (_numRotations + 3) % 4;
			SecondImageContainer.LayoutTransform = new RotateTransform(_numRotations * 90, w2, h2);
		}
		#endregion

		#region Dependency Properties Changing Events Handlers
		private static void FirstImageChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			var imageComparator = dependencyObject as ImageComparator;
			if (imageComparator == null) { return; }

			var bmpSrc = dependencyPropertyChangedEventArgs.NewValue as BitmapSource;
			// Only an unfrozen bitmap that is still downloading is deferred until
			// DownloadCompleted; anything else, null included, is applied at once.
			if (bmpSrc != null && !bmpSrc.IsFrozen && bmpSrc.IsDownloading)
			{
				bmpSrc.DownloadCompleted += imageComparator.FirstBitmapSourceDownloadCompleted;
			}
			else
			{
				imageComparator.UpdateFirstImage(bmpSrc);
			}
		}

		private void FirstBitmapSourceDownloadCompleted(object sender, EventArgs e)
		{
			var bmpSrc = sender as BitmapSource;
			if (bmpSrc == null) { return; }
			// Detaches first so the handler runs once per bitmap.
			bmpSrc.DownloadCompleted -= FirstBitmapSourceDownloadCompleted;
			// A bitmap replaced or cleared while downloading is not shown.
			if (bmpSrc != FirstImage) { return; }
			UpdateFirstImage(bmpSrc);
		}

		private void UpdateFirstImage(BitmapSource bmpSrc)
		{
			// Order matters here. FitImagesToViewport reads the element's source, so the source
			// must be set first. ResizeImages is called explicitly because the ResizingFactor
			// setter skips resizing when the factor stays the same.
			UpdateImage(FirstImageContainer, bmpSrc);
			UpdateResizingFactor();
			ResizeImages();
			UpdateUserInputPermission();
		}

		private static void SecondImageChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			var imageComparator = dependencyObject as ImageComparator;
			if (imageComparator == null) { return; }
			
			var bmpSrc = dependencyPropertyChangedEventArgs.NewValue as BitmapSource;
			if (bmpSrc != null && !bmpSrc.IsFrozen && bmpSrc.IsDownloading)
			{
				bmpSrc.DownloadCompleted += imageComparator.SecondBitmapSourceDownloadCompleted;
			}
			else
			{
				imageComparator.UpdateSecondImage(bmpSrc);
			}

		}

		private void SecondBitmapSourceDownloadCompleted(object sender, EventArgs e)
		{
			var bmpSrc = sender as BitmapSource;
			if (bmpSrc == null) { return; }
			bmpSrc.DownloadCompleted -= SecondBitmapSourceDownloadCompleted;
			// A bitmap that was replaced or cleared while downloading is not shown.
			if (bmpSrc != SecondImage) { return; }
			UpdateSecondImage(bmpSrc);
		}

		private void UpdateSecondImage(BitmapSource bmpSrc)
		{
			UpdateImage(SecondImageContainer, bmpSrc);
			UpdateResizingFactor();
			ResizeImages();

			// Before loading, the flashing is left to OnLoaded, which runs the same update.
			if(IsLoaded)
				UpdateFlashingAnimation(bmpSrc, SecondFlashingRectangle, SecondFlashingColor, IsFlashingIfNoSecondImage);

			UpdateUserInputPermission();
		}

		private static void SecondFlashingAnimationAttributeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var imageComparator = d as ImageComparator;
			// Ignored until loaded; OnLoaded applies the current values at that point.
			if (imageComparator == null || !imageComparator.IsLoaded) { return; }
			imageComparator.UpdateFlashingAnimation(imageComparator.SecondImage, imageComparator.SecondFlashingRectangle, imageComparator.SecondFlashingColor, imageComparator.IsFlashingIfNoSecondImage);
		}

		private static void FirstImageTextChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var imageComparator = d as ImageComparator;
			if (imageComparator == null) { return; }
			imageComparator.FirstImageTextBlock.Text = (string)e.NewValue;
		}

		private static void SecondImageTextChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var imageComparator = d as ImageComparator;
			if (imageComparator == null) { return; }
			imageComparator.SecondImageTextBlock.Text = (string)e.NewValue;
		}

		private static void ImageOrderChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var imageComparator = d as ImageComparator;
			if (imageComparator == null) { return; }

			//Top Down
			if ((ImageOrderType)e.NewValue == ImageOrderType.TopDown)
			{
				//MainGrid
				//First Image
				Grid.SetColumn(imageComparator.FirstImageGrid, 0);
				Grid.SetColumn(imageComparator.FirstImageGrid, 0);
				// In top-down order, each image spans the three columns and the second image sits
				// in row 2.
				Grid.SetRowSpan(imageComparator.FirstImageGrid, 1);
				Grid.SetColumnSpan(imageComparator.FirstImageGrid, 3);
				//Second Image
				Grid.SetRow(imageComparator.SecondImageGrid, 2);
				Grid.SetColumn(imageComparator.SecondImageGrid, 0);
				Grid.SetRowSpan(imageComparator.SecondImageGrid, 1);
				Grid.SetColumnSpan(imageComparator.SecondImageGrid, 3);

				//RotationPanel
				Grid.SetRow(imageComparator.RotationStackPanel, 0);
				// The rotation tools go to row 0, column 1, aligned to the bottom.
				Grid.SetColumn(imageComparator.RotationStackPanel, 1);
				imageComparator.RotationStackPanel.VerticalAlignment = VerticalAlignment.Bottom;
			}
			//Left To Right
			else
			{
				//MainGrid
				//First Image
				Grid.SetColumn(imageComparator.FirstImageGrid, 0);
				Grid.SetColumn(imageComparator.FirstImageGrid, 0);
				// Side by side, each image spans the three rows and the second image sits in
				// column 2.
				Grid.SetRowSpan(imageComparator.FirstImageGrid, 3);
				Grid.SetColumnSpan(imageComparator.FirstImageGrid, 1);
				//Second Image
				Grid.SetRow(imageComparator.SecondImageGrid, 0);
				Grid.SetColumn(imageComparator.SecondImageGrid, 2);
				Grid.SetRowSpan(imageComparator.SecondImageGrid, 3);
				Grid.SetColumnSpan(imageComparator.SecondImageGrid, 1);

				//RotationPanel
				Grid.SetRow(imageComparator.RotationStackPanel, 1);
				// The rotation tools go to row 1, column 0, aligned to the top.
				Grid.SetColumn(imageComparator.RotationStackPanel, 0);
				imageComparator.RotationStackPanel.VerticalAlignment = VerticalAlignment.Top;
			}
		}

		private static void IsShowRotationToolForSecondImageChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var imageComparator = d as ImageComparator;
			if (imageComparator == null) { return; }
			// Collapsed rather than hidden, so the panel gives up its space.
			var panelVisibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
			imageComparator.RotationStackPanel.Visibility = panelVisibility;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Finds the largest factor at which each image fits the viewport, capped at 1 so small
		/// images are never enlarged, and keeps the smaller of the two so both share one scale. A
		/// 1600 by 900 bitmap in an 800 by 600 viewport gives min(0.5, 0.67, 1) = 0.5; an element
		/// with no source counts as 1.
		/// </summary>
		private void FitImagesToViewport()
		{
			//Detect the viewport size
			double viewportWidthFirstImage = SecondScrollViewer.ViewportWidth;
			double viewportHeightFirstImage = SecondScrollViewer.ViewportHeight;

			double firstImageResizingFactor = 1.0;
			if(FirstImageContainer.Source != null)
			{
				// Uses the pixel size, as ResizeImages does, so DPI does not affect the fit.
				int firstImageWidth = ((BitmapSource)FirstImageContainer.Source).PixelWidth;
				int firstImageHeight = ((BitmapSource)FirstImageContainer.Source).PixelHeight;
				firstImageResizingFactor = Math.Min(Math.Min(viewportWidthFirstImage / firstImageWidth,viewportHeightFirstImage / firstImageHeight),1);
			}

			double viewportWidthSecondImage = SecondScrollViewer.ViewportWidth;
			double viewportHeightSecondImage = SecondScrollViewer.ViewportHeight;
			double secondImageResizingFactor = 1.0;
			if (SecondImageContainer.Source != null)
			{
				int secondImageWidth = ((BitmapSource)SecondImageContainer.Source).PixelWidth;
				int secondImageHeight = ((BitmapSource)SecondImageContainer.Source).PixelHeight;
				secondImageResizingFactor = Math.Min(Math.Min(viewportWidthSecondImage / secondImageWidth, viewportHeightSecondImage / secondImageHeight), 1);
			}
			// Calc new size
			ResizingFactor = Math.Min(firstImageResizingFactor, secondImageResizingFactor);
		}

		/// <summary>
		/// Sets each shown image element to ResizingFactor times its pixel size; a factor of 0.5 on
		/// 1600 by 900 gives 800 by 450.
		/// </summary>
		private void ResizeImages()
		{
			if (FirstImageContainer.Source != null)
			{
				int imgWidth = ((BitmapSource)FirstImageContainer.Source).PixelWidth;
				int imgHeight = ((BitmapSource)FirstImageContainer.Source).PixelHeight;
				FirstImageContainer.Width = ResizingFactor * imgWidth;
				FirstImageContainer.Height = ResizingFactor * imgHeight;
			}

			if (SecondImageContainer.Source != null)
			{
				int imgWidth = ((BitmapSource)SecondImageContainer.Source).PixelWidth;
				int imgHeight = ((BitmapSource)SecondImageContainer.Source).PixelHeight;
				SecondImageContainer.Width = ResizingFactor * imgWidth;
				SecondImageContainer.Height = ResizingFactor * imgHeight;
			}

			// A measured segment no longer matches the new scale, so it is cleared.
			_measurementHandler.Clear();
		}

		private void RefreshImageEffect()
		{
			// Pushes the clamped values into the shared effect, which updates both images at once.
			_brightnessContrastEffect.Brightness = _brightness;
			_brightnessContrastEffect.Contrast = _contrast;
		}
		#endregion
	}
}
