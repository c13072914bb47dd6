/*
 * Groups three Vector3D points, RotationCenter, IncisalPoint and Origin, as settable references
 * with no check relating them.
 */
namespace Evvovik.Api.AppServices.V5.Types.Media
{
    public class SpatialInformation
    {
        /// <summary>
        /// Vector3D is a class, so each property starts null and keeps the caller's own instance;
        /// assign one vector to two properties, change its X, and both change.
        /// </summary>
        private Vector3D fvm;

        private Vector3D fvn;

        private Vector3D fvo;

        public Vector3D RotationCenter
        {
            get
            {
                return fvm;
            }
            set
            {
                fvm = value;
            }
        }

        public Vector3D IncisalPoint
        {
            get
            {
                return fvn;
            }
            set
            {
                fvn = value;
            }
        }

        public Vector3D Origin
        {
            get
            {
                return fvo;
            }
            set
            {
                fvo = value;
            }
        }
    }
}
