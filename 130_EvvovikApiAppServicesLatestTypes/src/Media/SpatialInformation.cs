/*
 * Holds three 3D points: rotation center, incisal point and origin.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class SpatialInformation
    {
        public Vector3D RotationCenter { get; set; }
        public Vector3D IncisalPoint { get; set; }
        public Vector3D Origin { get; set; }
    }
}
