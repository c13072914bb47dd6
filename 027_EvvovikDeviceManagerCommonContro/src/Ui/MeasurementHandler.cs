/*
 * Draws a ruler-style measurement on a WPF canvas as the pointer moves. SetStartPoint records the
 * canvas, DPI, scale factor and anchor point, captures the mouse and marks the handler started.
 * Each UpdateEndPoint call then replaces the canvas contents with a red line from the anchor plus
 * a length label. FinalizeLastEndPoint releases the capture but leaves the last drawing. Clear
 * wipes the drawing and resets all state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

#pragma warning disable CA1416 // This call site is reachable on all platforms. '
namespace Evvovik.DeviceManager.Common.Controls.Ui
{
    internal class MeasurementHandler
    {
        #region MeasuringUnit enum

        public enum MeasuringUnit
        {
            Millimeter,
            Centimeter,
            Inch
        }

        #endregion

        #region Members

        private Canvas _canvas;
        private Point _startPoint;
        private double _dpiX;
        private double _dpiY;
        /// <summary>
        /// Divides pixel distances together with the DPI values, so Clear resets it to 1 rather
        /// than 0.
        /// </summary>
        private double _resizingFactor;
        private MeasuringUnit _unit;

        #endregion

        #region Properties

        public Canvas ManagedCanvas => _canvas;

        public MeasuringUnit Unit
        {
            get => _unit;
            private set => _unit = value;
        }

        public bool IsStarted { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Ignored while a measurement is running. Otherwise Clear first releases and empties any
        /// previous canvas before the new one is captured.
        /// </summary>
        public void SetStartPoint(Canvas c, double dpiX, double dpiY, double resizingFactor, Point startPoint)
        {
            if (IsStarted)
                return;

            Clear();

            // The capture is what lets UpdateEndPoint proceed, since it returns early whenever the
            // canvas no longer holds the mouse.
            c.CaptureMouse();

            _canvas = c;
            _dpiX = dpiX;
            _dpiY = dpiY;
            _resizingFactor = resizingFactor;
            _startPoint = startPoint;

            _canvas.Children.Clear();

            IsStarted = true;
        }

        public void UpdateEndPoint(Point endPoint)
        {
            // If measurement handler is not started, end point modification is forbidden
            if (!IsStarted)
                return;

            // Check that the measure was performed on the page (measure ended on a blank area close to the page should not be displayed)
            if (!_canvas.IsMouseCaptured)
                return;

            // End points outside the canvas's actual size leave the previous line in place instead
            // of drawing past the edge.
            if (!IsPointOnCanvas(endPoint))
                return;

            var line = new Line
            {
                X1 = _startPoint.X,
                Y1 = _startPoint.Y,
                X2 = endPoint.X,
                Y2 = endPoint.Y,
                StrokeThickness = 3,
                Stroke = Brushes.Red
            };

            // Each axis is converted separately because horizontal and vertical DPI may differ.
            // For example, at 96 DPI with factor 1, a 96-pixel horizontal drag gives 1 inch, shown
            // as "25.40 mm" under the default unit.
            double length = ComputeLineLengthInInch(_startPoint.X, _startPoint.Y, endPoint.X, endPoint.Y, _dpiX, _dpiY, _resizingFactor);
            ConvertInchToMillimeter(length);

            var label = new TextBlock
            {
                Text = GenerateLineLabelText(length, _unit),
                FontSize = 16,
                FontWeight = FontWeights.Bold,
                Effect = new DropShadowEffect
                {
                    BlurRadius = 5,
                    Opacity = 1,
                    Color = Colors.Black,
                    ShadowDepth = 1
                }
            };
            // The label sits at the anchor point rather than the pointer, so it stays still while
            // the line is dragged.
            Canvas.SetLeft(label, _startPoint.X);
            Canvas.SetTop(label, _startPoint.Y);

            // Only one line and label exist at a time; each update discards the previous pair.
            _canvas.Children.Clear();
            _canvas.Children.Add(line);
            _canvas.Children.Add(label);
        }

        #region Private Methods

        private static string GenerateLineLabelText(double lengthInInch, MeasuringUnit unit)
        {
            string result;

            switch (unit)
            {
                case MeasuringUnit.Millimeter:
                    double lengthInMillimeter = ConvertInchToMillimeter(lengthInInch);
                    result = $"{lengthInMillimeter:0.00} mm";
                    break;
                case MeasuringUnit.Centimeter:
                    // Centimeters go through millimeters, so 1 inch becomes 25.4 mm and then "2.54
                    // cm".
                    double lengthInCentimeter = ConvertInchToMillimeter(lengthInInch) * 0.1;
                    result = $"{lengthInCentimeter:0.00} cm";
                    break;
                // Also handles Inch, where the value is already in inches and needs no conversion.
                default:
                    result = $"{lengthInInch:0.00} in";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Ends the drag but keeps the drawn line. Clearing IsStarted allows the next SetStartPoint
        /// call to begin a fresh measurement.
        /// </summary>
        public void FinalizeLastEndPoint()
        {
            if (!IsStarted)
                return;

            _canvas?.ReleaseMouseCapture();

            IsStarted = false;
        }

        public void Clear()
        {
            IsStarted = false;

            _canvas?.Children.Clear();
            _canvas?.ReleaseMouseCapture();
            _canvas = null;

            _startPoint = default(Point);
            _dpiX = 0;
            _dpiY = 0;
            _resizingFactor = 1;
        }

        private static double ComputeLineLengthInInch(double x1, double y1, double x2, double y2, double dpiX, double dpiY, double resizingFactor)
        {
            double xInch = Math.Abs(x1 - x2) / (dpiX * resizingFactor);
            double yInch = Math.Abs(y1 - y2) / (dpiY * resizingFactor);

            return Math.Sqrt((xInch * xInch) + (yInch * yInch));
        }

        private static double ConvertInchToMillimeter(double inch)
        {
            return inch * 25.4;
        }

        private bool IsPointOnCanvas(Point p)
        {
            // The bounds are inclusive and in canvas coordinates, so (0,0) and (ActualWidth,
            // ActualHeight) both count as on the canvas.
            return p.X >= 0 && p.Y >= 0 && p.X <= _canvas.ActualWidth && p.Y <= _canvas.ActualHeight;
        }

        #endregion

        #endregion
    }
}
#pragma warning restore CA1416 // This call site is reachable on all platforms. '
