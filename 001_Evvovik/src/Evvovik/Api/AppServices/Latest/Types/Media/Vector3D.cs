/*
 * A mutable three-component point or vector whose X, Y and Z coordinates are doubles.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class Vector3D
    {
        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
        /// <summary>
        /// The parameterless constructor leaves X, Y and Z at 0.
        /// </summary>
        public Vector3D()
        {

        }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
