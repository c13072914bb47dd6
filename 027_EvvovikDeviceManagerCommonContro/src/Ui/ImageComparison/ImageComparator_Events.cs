/*
 * Handles the user's interaction with the comparator. The two scroll viewers mirror each other's
 * offsets. Dragging pans and the wheel zooms around the pointer, unless measuring mode is on; in
 * that mode, clicks on a canvas start and finish a segment through the shared measurement handler.
 * Toggle buttons put the shared effect instances on both images' containers or take them off, and
 * the poti-slider helpers feed Brightness and Contrast. A grid resize only raises a flag, and the
 * next scroll change of the second viewer acts on it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Evvovik.DeviceManager.Common.Controls.Effects;
using VelnoLin.Fundamentals.UI.Controls;

namespace Evvovik.DeviceManager.Common.Controls.Ui.ImageComparison
{
	public partial class ImageComparator
	{
		#region Minor Events Handlers
		/// <summary>
		/// Copies the first viewer's scrolling onto the second. The zero-change checks stop the
		/// echo: once both offsets match, the mirrored event carries no change.
		/// </summary>
		private void FirstScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			if (e.VerticalChange != 0)
			{
				SecondScrollViewer.ScrollToVerticalOffset(e.VerticalOffset);
			}

			if (e.HorizontalChange != 0)
			{
				SecondScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
			}
		}

		private void SecondScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			// Reads and clears the flag set by MainGridSizeChanged, so a refit happens at most
			// once per grid resize and ordinary scrolling or zooming never refits.
			bool _isUpdateResizingFactor = _isMajorSizeChange;
			_isMajorSizeChange = false;

			if (IsFitImagesToViewOnResize & _isUpdateResizingFactor)
			{
				// Refits only when the resize actually changed the viewport; otherwise the flag is
				// simply cleared.
				if (e.ViewportWidthChange != 0 || e.ViewportHeightChange != 0)
				{
					FitImagesToViewport();
				}
			}

			// Same mirroring as FirstScrollViewerScrollChanged, in the other direction.
			if (e.VerticalChange != 0)
			{
				FirstScrollViewer.ScrollToVerticalOffset(e.VerticalOffset);
			}

			if (e.HorizontalChange != 0)
			{
				FirstScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
			}
		}
		#endregion

		#region Mouse Events Handlers
		/// <summary>
		/// Drag-pan state: the pointer position and scroll offsets captured at mouse down, shared
		/// by both viewers because only one can hold the mouse capture at a time.
		/// </summary>
		private Point scrollMousePoint = new Point();

		private double hOff = 1;
		private double vOff = 1;

		/// <summary>
		/// Panning is off while measuring, so a click can place a measurement point instead.
		/// Capturing the mouse keeps move events arriving when the pointer leaves the viewer.
		/// </summary>
		private void ScrollViewerPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (_isMeasuringActivated) { return; }

			var scrollViewer = sender as ScrollViewer;
			if (scrollViewer == null) { return; }
			scrollMousePoint = e.GetPosition(scrollViewer);
			hOff = scrollViewer.HorizontalOffset;
			vOff = scrollViewer.VerticalOffset;
			scrollViewer.CaptureMouse();
		}

		private void ScrollViewerPreviewMouseMove(object sender, MouseEventArgs e)
		{
			if (_isMeasuringActivated) { return; }

			var scrollViewer = sender as ScrollViewer;
			if (scrollViewer == null) { return; }
			if (scrollViewer.IsMouseCaptured)
			{
				// Offsets move opposite to the pointer so the content follows it: with a start
				// offset of 50, moving the pointer from X 100 to 70 gives 50 + 30 = 80.
				scrollViewer.ScrollToHorizontalOffset(hOff + (scrollMousePoint.X - e.GetPosition(scrollViewer).X));
				scrollViewer.ScrollToVerticalOffset(vOff + (scrollMousePoint.Y - e.GetPosition(scrollViewer).Y));
			}
		}

		private void ScrollViewerPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (_isMeasuringActivated) { return; }

			var scrollViewer = sender as ScrollViewer;
			scrollViewer?.ReleaseMouseCapture();
		}

		private void ScrollViewerPreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Swallows every key, so arrow, page and similar keys never scroll a viewer this
			// handler is attached to.
			e.Handled = true;
		}

		private void CanvasMouseWheel(object sender, MouseWheelEventArgs e)
		{
			// Marked handled before the measuring check, so the wheel never scrolls the viewer,
			// even in measuring mode.
			e.Handled = true;

			if (_isMeasuringActivated) { return; }
			var canvas = sender as Canvas;
			if (canvas == null) { return; }

			// Zooms around the pointer by moving the offset as far as the point under the cursor
			// moves when scaled. At factor 1 with the pointer at X 200, a wheel-up gives 1.05, a
			// ratio of 1.05 and an offset increase of 200*1.05-200 = 10.
			ScrollViewer scrollViewer = (canvas == FirstCanvas) ? FirstScrollViewer : SecondScrollViewer;
			Point pt = e.GetPosition(canvas);

			double hOff = scrollViewer.HorizontalOffset;
			double vOff = scrollViewer.VerticalOffset;

			double oldValue = ResizingFactor;
			double factor = (e.Delta >= 0) ? 1.05 : 0.95;
			this.ResizingFactor *= factor;
			// Uses the factor actually stored. When the setter clamps at 0.01 or 10, the ratio
			// reflects the clamp, and at the limit it is 1, which leaves the offsets unchanged.
			double ratio = ResizingFactor / oldValue;

			double hProp = pt.X * ratio - pt.X;
			double vProp = pt.Y * ratio - pt.Y;

			scrollViewer.ScrollToHorizontalOffset(hOff + hProp);
			scrollViewer.ScrollToVerticalOffset(vOff + vProp);
		}

		private void CanvasPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var canvas = sender as Canvas;
			if (canvas == null || !_isMeasuringActivated) { return; }

			//If a measuring activity is already going on on another canvas, do not start another one
			if (_measurementHandler.IsStarted && canvas != _measurementHandler.ManagedCanvas) { return; }

			//Start the segment on the mouse down
			if (!_measurementHandler.IsStarted)
			{
				// The segment is scaled by the DPI of the clicked canvas's image and by the
				// current ResizingFactor. Both images exist here, because the measurement button
				// is enabled, and measuring stays on, only while both are set.
				var absolutePosition = e.GetPosition(canvas);
				//If its the first canvas clicked
				double dpiX, dpiY;
				if (canvas == FirstCanvas)
				{
					dpiX = FirstImage.DpiX;
					dpiY = FirstImage.DpiY;
				}
				else
				{
					dpiX = SecondImage.DpiX;
					dpiY = SecondImage.DpiY;
				}

				_measurementHandler.SetStartPoint(canvas, dpiX, dpiY, ResizingFactor, absolutePosition);
			}
			//Finish the segment on the second mouse down
			else
			{
				// Unchecking the button runs MeasurementButtonUnchecked, which turns measuring
				// mode off once the segment is finalized.
				_measurementHandler.FinalizeLastEndPoint();
				MeasurementToggleButton.IsChecked = false;
			}
		}

		private void CanvasPreviewMouseMove(object sender, MouseEventArgs e)
		{
			var canvas = sender as Canvas;
			if (canvas == null) { return; }

			// Only the canvas that holds a started segment moves that segment's end point.
			if (!_measurementHandler.IsStarted || _measurementHandler.ManagedCanvas != canvas) { return; }

			var point = e.GetPosition(canvas);
			_measurementHandler.UpdateEndPoint(point);
		}

		private void BrightnessPotiSliderValueChanged(object sender, EventArgs e)
		{
			var bindingHelper = sender as PotiSliderBindingHelperVm;
			// Assigning Brightness clamps the value and writes it back to the helper.
			if (bindingHelper != null)
				Brightness = bindingHelper.Value;
		}

		private void ContrastPotiSliderValueChanged(object sender, EventArgs e)
		{
			var bindingHelper = sender as PotiSliderBindingHelperVm;
			if (bindingHelper != null)
				Contrast = bindingHelper.Value;
		}

		private void MeasurementButtonChecked(object sender, RoutedEventArgs e)
		{
			// Only sets the flag; the mouse handlers read it to choose between panning and zooming
			// or measuring.
			_isMeasuringActivated = true;
		}

		private void PseudoColorsButtonChecked(object sender, RoutedEventArgs e)
		{
			// Both containers get the same effect instance, so both images show identical pseudo
			// colors.
			FirstPseudoColorsEffectContainer.Effect = _pseudoColorsEffect;
			SecondPseudoColorsEffectContainer.Effect = _pseudoColorsEffect;
		}

		private void PseudoColorsButtonUnchecked(object sender, RoutedEventArgs e)
		{
			FirstPseudoColorsEffectContainer.Effect = null;
			SecondPseudoColorsEffectContainer.Effect = null;
		}

		private void InversionButtonChecked(object sender, RoutedEventArgs e)
		{
			FirstImageContainer.Effect = _inversionEffect;
			SecondImageContainer.Effect = _inversionEffect;
		}

		private void InversionButtonUnchecked(object sender, RoutedEventArgs e)
		{
			FirstImageContainer.Effect = null;
			SecondImageContainer.Effect = null;
		}

		private void MeasurementButtonUnchecked(object sender, RoutedEventArgs e)
		{
			// Clears a segment that was started but not finished when measuring is switched off.
			if (_measurementHandler.IsStarted)
			{
				_measurementHandler.Clear();
			}
			_isMeasuringActivated = false;
		}
		#endregion

		#region Private Methods
		private void UpdateImage(Image image, ImageSource imageSource)
		{
			// Sizes the element to the source's own width and height, which ResizeImages later
			// replaces with the scaled pixel size. A null source leaves the previous size in
			// place.
			image.Source = imageSource;
			if (imageSource != null)
			{
				image.Width = imageSource.Width;
				image.Height = imageSource.Height;
			}
		}

		private void UpdateFlashingAnimation(ImageSource image, Rectangle flashingRectangle, SolidColorBrush flashingColor, bool isFlashingIfNoImage)
		{
			// set flashing color
			SecondFlashingRectangle.Fill = flashingColor;
			// Checks whether opacity is already animated so a running flash is not restarted; the
			// clock-state test covers a storyboard that was stopped.
			bool isFlashingAnimationRunning = DependencyPropertyHelper.GetValueSource(flashingRectangle, OpacityProperty).IsAnimated;

			// Image from the flashing rectangle completely visible.
			if ((image == null) && isFlashingIfNoImage)
			{
				if (!isFlashingAnimationRunning || _flashingOpacityStoryboard.GetCurrentState(flashingRectangle) == ClockState.Stopped)
				{
					// Begins as controllable so the later Stop call can halt it.
					_flashingOpacityStoryboard.Begin(flashingRectangle, true);
				}
				flashingRectangle.Visibility = Visibility.Visible;
			}

			// Image from the flashing rectangle not visible. (no flashing)
			else
			{
				// Stops only a flash that is running, then collapses the rectangle.
				if (isFlashingAnimationRunning && _flashingOpacityStoryboard.GetCurrentState(flashingRectangle) != ClockState.Stopped)
				{
					_flashingOpacityStoryboard.Stop(flashingRectangle);
				}
				flashingRectangle.Visibility = Visibility.Collapsed;
			}
		}

		private void UpdateUserInputPermission()
		{
			// The tools work only when both images are present.
			SetUserInputEnabled(FirstImage != null && SecondImage != null);
		}

		private void UpdateResizingFactor()
		{
			// With no image left, the zoom returns to 1; otherwise it is refit to the viewport.
			if (FirstImage == null && SecondImage == null)
			{
				ResizingFactor = 1;
			}
			else
			{
				FitImagesToViewport();
			}
		}

		private void SetUserInputEnabled(bool isEnabled)
		{
			//Buttons
			IncreaseSizeButton.IsEnabled = isEnabled;
			DecreaseSizeButton.IsEnabled = isEnabled;
			RotateClockwiseButton.IsEnabled = isEnabled;
			RotateCounterClockwiseButton.IsEnabled = isEnabled;
			InversionToggleButton.IsEnabled = isEnabled;
			PseudoColorsToggleButton.IsEnabled = isEnabled;
			MeasurementToggleButton.IsEnabled = isEnabled;
			// Unchecking runs MeasurementButtonUnchecked, so measuring cannot stay on after an
			// image is removed.
			if (!isEnabled) { MeasurementToggleButton.IsChecked = false; }

			//PotiSliders
			ContrastPotiSlider.IsEnabled = isEnabled;
			BrightnessPotiSlider.IsEnabled = isEnabled;
		}
		#endregion

		private void MainGridSizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Only records the resize; SecondScrollViewerScrollChanged refits once the viewport
			// change reaches it.
			_isMajorSizeChange = true;
		}
	}
}
