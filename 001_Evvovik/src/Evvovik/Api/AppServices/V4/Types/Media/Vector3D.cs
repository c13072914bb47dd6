/*
 * Mutable set of three double components; the empty constructor leaves X, Y and Z at zero, and
 * each component can be set on its own.
 */
namespace Evvovik.Api.AppServices.V4.Types.Media
{
    public class Vector3D
    {
        private double fhz;
        private double fia;
        private double fib;

        public Vector3D()
        {
        }

        public double X
        {
            get { return fhz; }
            set { fhz = value; }
        }

        public double Y
        {
            get { return fia; }
            set { fia = value; }
        }

        public double Z
        {
            get { return fib; }
            set { fib = value; }
        }
    }
}
