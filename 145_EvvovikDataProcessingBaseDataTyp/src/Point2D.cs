/*
 * Mutable, serializable 2D point with float X and Y. Every constructor with values goes through
 * SetPoints. The copy constructor rejects null. ToString uses the formatting of
 * System.Drawing.PointF.
 */
using System;
using System.Drawing;
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    [Serializable]
    public class Point2D
    {
        public Point2D() { }

        public Point2D(Point2D rhs)
        {
            if (rhs == null)
            {
                throw new ArgumentNullException("rhs");
            }

            SetPoints(rhs.X, rhs.Y);
        }

        /// <summary>
        /// Copies the coordinates from a PointF; a struct cannot be null, so no check is needed.
        /// </summary>
        public Point2D(System.Drawing.PointF rhs) : this(rhs.X, rhs.Y) { }

        public Point2D(float x, float y)
        {
            SetPoints(x, y);
        }

        public float X { get; set; }

        public float Y { get; set; }

        /// <summary>
        /// Builds a temporary PointF so the text matches PointF's own format.
        /// </summary>
        public override string ToString()
        {
            return (new PointF(X, Y).ToString());
        }

        private void SetPoints(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
