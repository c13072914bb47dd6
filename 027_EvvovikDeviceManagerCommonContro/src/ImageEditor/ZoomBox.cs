using System;
using System.Collections;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace Evvovik.DeviceManager.Common.Controls.ImageEditor
{
    /// <summary>
    /// Shows its single child scaled and moved by <see cref="ContentMatrix"/>; the <see cref="ZoomCommands"/> set the matrix.
    /// </summary>
    [ContentProperty(nameof(Child))]
    public class ZoomBox : FrameworkElement
    {
        /// <summary>
        /// Increase multiplies the scale by 1.2 and Decrease by 1/1.2 (about 0.833), so one step of
        /// each returns to the previous scale.
        /// </summary>
        private const double ZoomStep = 1.2;

        private UIElement _child;

        /// <summary>
        /// With two-way binding by default, a matrix set by the zoom commands flows back to a bound
        /// source.
        /// </summary>
        public static readonly DependencyProperty ContentMatrixProperty = DependencyProperty.Register(
            "ContentMatrix",
            typeof(Matrix),
            typeof(ZoomBox),
            new FrameworkPropertyMetadata(Matrix.Identity, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnContentMatrixChanged));

        public ZoomBox()
        {
            // Clipping hides the parts of a zoomed or moved child that fall outside the box.
            ClipToBounds = true;

            CommandBindings.Add(new CommandBinding(ZoomCommands.None, (s, e) => ContentMatrix = Matrix.Identity));
            CommandBindings.Add(new CommandBinding(ZoomCommands.Uniform, (s, e) => Fit(Math.Min)));
            CommandBindings.Add(new CommandBinding(ZoomCommands.UniformToFill, (s, e) => Fit(Math.Max)));
            CommandBindings.Add(new CommandBinding(ZoomCommands.Increase, (s, e) => ZoomAtCenter(ZoomStep)));
            CommandBindings.Add(new CommandBinding(ZoomCommands.Decrease, (s, e) => ZoomAtCenter(1 / ZoomStep)));
        }

        public UIElement Child
        {
            get => _child;
            set
            {
                if (_child == value) return;

                RemoveVisualChild(_child);
                RemoveLogicalChild(_child);
                _child = value;
                AddLogicalChild(_child);
                AddVisualChild(_child);
                // The new child gets the current matrix here, because the change callback fires
                // only when the matrix itself changes.
                ApplyContentMatrix();
                InvalidateMeasure();
            }
        }

        public Matrix ContentMatrix
        {
            get => (Matrix)GetValue(ContentMatrixProperty);
            set => SetValue(ContentMatrixProperty, value);
        }

        protected override IEnumerator LogicalChildren => _child == null ? EmptyEnumerator.Instance : new SingleChildEnumerator(_child);

        protected override int VisualChildrenCount => _child == null ? 0 : 1;

        protected override Visual GetVisualChild(int index)
        {
            if (_child == null || index != 0) throw new ArgumentOutOfRangeException(nameof(index));
            return _child;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // The child takes its natural size; the matrix places it inside the box.
            _child?.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            // An infinite offer yields 0, since a measured size cannot be infinite. Otherwise the
            // box takes all the space offered, whatever the child's size.
            return new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width,
                double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The child always sits at the origin at its natural size; only its RenderTransform
            // places it.
            _child?.Arrange(new Rect(_child.DesiredSize));
            return finalSize;
        }

        private static void OnContentMatrixChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ZoomBox)d).ApplyContentMatrix();
        }

        private void ApplyContentMatrix()
        {
            if (_child != null) _child.RenderTransform = new MatrixTransform(ContentMatrix);
        }

        /// <summary>
        /// Scales the child by the smaller (Uniform) or larger (UniformToFill) of the width and height ratios and centres it.
        /// </summary>
        private void Fit(Func<double, double, double> pickScale)
        {
            if (_child == null) return;

            // Layout is updated first so that DesiredSize and ActualWidth are current. Zero sizes
            // return early to avoid dividing by zero.
            UpdateLayout();
            Size contentSize = _child.DesiredSize;
            if (contentSize.Width <= 0 || contentSize.Height <= 0 || ActualWidth <= 0 || ActualHeight <= 0) return;

            // For example, a 400x300 box and 800x400 content give ratios 0.5 and 0.75. Uniform
            // takes 0.5, giving 400x200 content moved down by 50; UniformToFill takes 0.75.
            double scale = pickScale(ActualWidth / contentSize.Width, ActualHeight / contentSize.Height);
            var matrix = new Matrix(scale, 0, 0, scale, 0, 0);
            Point boxCenter = new Rect(RenderSize).CenterPoint();
            Point contentCenter = matrix.Transform(new Rect(contentSize).CenterPoint());
            matrix.Translate(boxCenter.X - contentCenter.X, boxCenter.Y - contentCenter.Y);
            ContentMatrix = matrix;
        }

        private void ZoomAtCenter(double factor)
        {
            Point center = new Rect(RenderSize).CenterPoint();
            Matrix matrix = ContentMatrix;
            // Scaling about the box centre keeps the point under the centre fixed. It is applied
            // on top of the existing matrix, so any earlier offset stays.
            matrix.ScaleAt(factor, factor, center.X, center.Y);
            ContentMatrix = matrix;
        }
    }
}
