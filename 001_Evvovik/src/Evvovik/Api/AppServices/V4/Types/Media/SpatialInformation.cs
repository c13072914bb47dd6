/*
 * Groups three Vector3D references, for the rotation center, incisal point and origin. Each is a
 * plain settable property that stays null until a vector is assigned.
 */
namespace Evvovik.Api.AppServices.V4.Types.Media
{
    public class SpatialInformation
    {
        private Vector3D fhw;
        private Vector3D fhx;
        private Vector3D fhy;

        public Vector3D RotationCenter
        {
            get { return fhw; }
            set { fhw = value; }
        }

        public Vector3D IncisalPoint
        {
            get { return fhx; }
            set { fhx = value; }
        }

        public Vector3D Origin
        {
            get { return fhy; }
            set { fhy = value; }
        }
    }
}
