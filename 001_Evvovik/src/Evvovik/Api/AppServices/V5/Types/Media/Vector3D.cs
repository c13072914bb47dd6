/*
 * Mutable three-component vector of doubles with plain X, Y and Z properties and no arithmetic,
 * normalisation or equality members.
 */
namespace Evvovik.Api.AppServices.V5.Types.Media
{
    public class Vector3D
    {
        private double fvp;

        private double fvq;

        private double fvr;

        public double X
        {
            get
            {
                return fvp;
            }
            set
            {
                fvp = value;
            }
        }

        public double Y
        {
            get
            {
                return fvq;
            }
            set
            {
                fvq = value;
            }
        }

        public double Z
        {
            get
            {
                return fvr;
            }
            set
            {
                fvr = value;
            }
        }

        /// <summary>
        /// Routes through the property setters, so new Vector3D(1, 2, 3) stores X=1, Y=2, Z=3; NaN
        /// or infinity is stored unchecked.
        /// </summary>
        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Leaves all three components at 0.0, for object initialisers that set X, Y and Z
        /// afterwards.
        /// </summary>
        public Vector3D()
        {
        }
    }
}
