using System.Windows;

namespace Evvovik.DeviceManager.Common.Controls.ImageEditor
{
    internal static class GeometryExt
    {
        /// <summary>
        /// Averages each coordinate, e.g. (0,0) and (4,2) give (2,1).
        /// </summary>
        internal static Point MidPoint(Point p1, Point p2)
        {
            return new Point((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
        }

        /// <summary>
        /// Determines the midpoint of a rect.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <returns>The midpoint of the rectangle.</returns>
        internal static Point CenterPoint(this Rect rect)
        {
            // TopLeft and BottomRight are opposite corners, so their midpoint is the centre.
            return MidPoint(rect.TopLeft, rect.BottomRight);
        }

    }
}
