/*
 * Lets the user measure a distance on screen with two clicks. While IsMeasurementActivated is
 * true, the canvas shows a custom cursor and a transparent background. The first left click
 * captures the mouse and records the start point. Each mouse move then redraws a red line and a
 * length label. The second click releases capture and switches activation off. The length is the
 * pixel distance divided by DPI times the matrix's M11 scale, shown in the selected unit. Changing
 * the matrix, or deactivating mid-measurement, clears the drawing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

namespace Evvovik.DeviceManager.Common.Controls.ImageEditor
{
	class MeasurementCanvas : Canvas
	{
		/// <summary>
		/// The label uses mm or cm for those members; any other value falls through to inches.
		/// </summary>
		enum MeasuringUnit { Millimeter, Centimeter, Inch }

		private readonly MeasuringUnit _unit;
		private Point _startPoint;
		private Line _line;

		/// <summary>
		/// Pixels per inch along X; divides the horizontal pixel distance in
		/// ComputeLineLengthInInch.
		/// </summary>
		public static readonly DependencyProperty DpiXProperty = DependencyProperty.Register("DpiX", typeof(double), typeof(MeasurementCanvas), new UIPropertyMetadata(0.0));

		public static readonly DependencyProperty DpiYProperty = DependencyProperty.Register("DpiY", typeof(double), typeof(MeasurementCanvas), new UIPropertyMetadata(0.0));

		public double DpiX
		{
			get { return (double)GetValue(DpiXProperty); }
			set { SetValue(DpiXProperty, value); }
		}
		public double DpiY
		{
			get { return (double)GetValue(DpiYProperty); }
			set { SetValue(DpiYProperty, value); }
		}


		/// <summary>
		/// Binds two-way by default, so FinalizeLastEndPoint setting it to false reaches the bound
		/// source.
		/// </summary>
		public static readonly DependencyProperty IsMeasurementActivatedProperty = 
			DependencyProperty.Register("IsMeasurementActivated",
										typeof(bool),
										typeof(MeasurementCanvas),
										new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnMeasurementActivatedChanged));

		/// <summary>
		/// Only M11 is read, and it serves as one zoom factor for both axes.
		/// </summary>
		public static readonly DependencyProperty TransformationMatrixProperty =
			DependencyProperty.Register("TransformationMatrix", typeof(Matrix), typeof(MeasurementCanvas), new PropertyMetadata(new Matrix(), OnContentMatrixChanged));

		public Matrix TransformationMatrix
		{
			get { return (Matrix)GetValue(TransformationMatrixProperty); }
			set { SetValue(TransformationMatrixProperty, value); }
		}
		public bool IsMeasurementActivated
		{
			get => (bool)GetValue(IsMeasurementActivatedProperty);
			set => SetValue(IsMeasurementActivatedProperty, value);
		}

		/// <summary>
		/// True from the first click until FinalizeLastEndPoint or Clear; mouse moves are ignored
		/// otherwise.
		/// </summary>
		private bool IsStarted { get; set; }

		private static void OnMeasurementActivatedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var canvas = d as MeasurementCanvas;
			if (canvas is null) return;
			if (e.NewValue is bool isActivated && isActivated)
			{
				canvas.Cursor = GetMeasurementCursor();
				// A transparent brush makes empty areas hit-testable so clicks reach the canvas;
				// the null background below lets them pass through again.
				canvas.Background = Brushes.Transparent;
				return;
			}

			canvas.Cursor = null;
			canvas.Background = null;
			// Only a measurement still in progress is cleared, so a finished line stays visible
			// after deactivation.
			if (canvas.IsStarted)
			{
				canvas.Clear();
			}
		}

		private static Cursor GetMeasurementCursor()
		{
			var streamResourceInfo = Application.GetResourceStream(new Uri(@"pack://application:,,,/Evvovik.DeviceManager.Common.Controls;component/ImageEditor/DistanceMeasurementActive.cur", UriKind.RelativeOrAbsolute));
			// Uses the arrow cursor when no resource stream is returned.
			return streamResourceInfo != null ? new Cursor(streamResourceInfo.Stream) : Cursors.Arrow;
		}

		private static void OnContentMatrixChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var canvas = d as MeasurementCanvas;
			// Any matrix change removes the line, since its canvas coordinates no longer match the
			// transformed content.
			canvas?.Clear();
		}

		protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			if (!IsMeasurementActivated) return;
			if (!IsStarted)
			{
				var startPoint = e.GetPosition(this);
				SetStartPoint(startPoint);
			}
			else
			{
				FinalizeLastEndPoint();
			}

			// Marking the tunnelling event handled keeps the click from reaching elements beneath.
			e.Handled = true;
		}

		public void FinalizeLastEndPoint()
		{
			if (!IsStarted) return;
			ReleaseMouseCapture();
			// IsStarted is reset before deactivating, so OnMeasurementActivatedChanged skips Clear
			// and the last line remains.
			IsStarted = false;
			IsMeasurementActivated = false;
		}

		protected override void OnPreviewMouseMove(MouseEventArgs e)
		{
			if (!IsStarted) return;
			UpdateEndPoint(e.GetPosition(this));
			e.Handled = true;
		}

		void SetStartPoint(Point startPoint)
		{
			if (IsStarted) return;
			Clear();
			Focus();
			// Capture keeps move events arriving while the pointer is outside the canvas; Clear
			// above released any earlier capture.
			CaptureMouse();
			_startPoint = startPoint;
			_line = new Line();
			Children.Clear();
			IsStarted = true;
		}

		public void Clear()
		{
			IsStarted = false;
			Children.Clear();
			ReleaseMouseCapture();
			_startPoint = new Point();
			_line = new Line();
		}

		public void UpdateEndPoint(Point endPoint)
		{
			// Moves outside the bounds are ignored, so the line stays at its last in-bounds
			// position.
			if (!IsStarted || !IsMouseCaptured || !IsPointOnCanvas(endPoint)) return;

			_line.X1 = _startPoint.X;
			_line.Y1 = _startPoint.Y;

			_line.X2 = endPoint.X;
			_line.Y2 = endPoint.Y;
			_line.StrokeThickness = 3;
			_line.Stroke = Brushes.Red;

			// Example: 300 px across, 0 down, DpiX 96, M11 1 gives 300/96 = 3.125 in, shown as
			// 79.38 mm.
			var lengthInInch = ComputeLineLengthInInch(_startPoint.X, _startPoint.Y, 
													   endPoint.X, endPoint.Y, DpiX, DpiY, TransformationMatrix.M11);

			var text = new TextBlock
			{
				Text = GenerateLineLabelText(lengthInInch, _unit),
				FontSize = 16,
				FontWeight = FontWeights.Bold,
				TextWrapping = TextWrapping.Wrap,
				Effect = new DropShadowEffect { BlurRadius = 5, Opacity = 1, Color = Colors.Black, ShadowDepth = 1 },
			};

			DrawMeasurementTextBlock(text);

			// Children are rebuilt on every move, so only the current line and label exist.
			Children.Clear();
			Children.Add(_line);
			Children.Add(text);
		}
		private void DrawMeasurementTextBlock(TextBlock text)
		{
			// The label goes on the side of the start point with more room. Example: width 800,
			// start X 600 anchors the right edge 200 from the right, with MaxWidth 590.
			if (_startPoint.X >= ActualWidth / 2)
			{
				text.MaxWidth = _startPoint.X - 10;
				SetRight(text, ActualWidth - _startPoint.X);
			}
			else
			{
				text.MaxWidth = ActualWidth - _startPoint.X - 10;
				SetLeft(text, _startPoint.X);
			}

			// Measuring gives the wrapped height needed to decide whether the label fits below the
			// start point.
			text.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			var textHeight = text.DesiredSize;
			// If the label would reach the bottom edge, its bottom is aligned with the start point
			// instead.
			if (_startPoint.Y + textHeight.Height >= ActualHeight)
			{
				
				SetTop(text, _startPoint.Y - textHeight.Height);
			}
			else
			{
				SetTop(text, _startPoint.Y);
			}
		}

		private bool IsPointOnCanvas(Point p) => p.X >= 0
												 && p.Y >= 0
												 && p.X <= ActualWidth
												 && p.Y <= ActualHeight;

		private static double ComputeLineLengthInInch(double x1, double y1, double x2, double y2, double dpiX, double dpiY, double resizingFactor)
		{
			var horizontalLength = Math.Abs(x1 - x2) / (dpiX * resizingFactor);
			var verticalLength = Math.Abs(y1 - y2) / (dpiY * resizingFactor);

			return Math.Sqrt(Math.Pow(horizontalLength, 2) + Math.Pow(verticalLength, 2));
		}

		private static string GenerateLineLabelText(double lengthInInch, MeasuringUnit unit)
		{
			switch (unit)
			{
				case MeasuringUnit.Millimeter:
					var lengthInMillimeter = ConvertInchToMillimeter(lengthInInch);
					return $"{lengthInMillimeter:0.00} mm";
				case MeasuringUnit.Centimeter:
					// Centimetres are millimetres times 0.1.
					var lengthInCentimeter = ConvertInchToMillimeter(lengthInInch) * 0.1;
					return $"{lengthInCentimeter:0.00} cm";
				default:
					return $"{lengthInInch:0.00} in";
			}
		}

		private static double ConvertInchToMillimeter(double inch)
		{
			const double mmInInch = 25.4;
			return inch * mmInInch;
		}
	}
}
