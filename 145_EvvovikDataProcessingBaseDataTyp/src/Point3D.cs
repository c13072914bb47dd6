/*
 * Mutable, serializable 3D point with float X, Y and Z that implements IPoint3D. The copy and
 * array constructors validate their input first and then go through SetPoints, like the component
 * constructor.
 */
using System;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    [Serializable]
    public class Point3D : IPoint3D
    {
        public Point3D() { }

        public Point3D(Point3D rhs) 
        {
            if (rhs == null)
            {
                throw new ArgumentNullException("rhs");
            }

            SetPoints(rhs.X, rhs.Y, rhs.Z);
        }

        public Point3D(float x, float y, float z)
        {
            SetPoints(x, y, z);
        }

        /// <summary>
        /// Takes the three coordinates in the order X, Y, Z from the array.
        /// </summary>
        public Point3D(float[] points)
        {
            // A null array and one of any length other than 3 both throw
            // ArgumentOutOfRangeException. For example, an array of length 4 is rejected, not
            // truncated.
            if ((points == null) || (points.Length != 3))
            {
                throw new ArgumentOutOfRangeException("points", "Expected an array of length 3.");
            }

            SetPoints(points[0], points[1], points[2]);
        }

        public float X { get; set; }

        public float Y { get; set; }

        public float Z { get; set; }

        private void SetPoints(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
