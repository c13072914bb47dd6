/*
 * Groups three Vector3D points: the rotation center, the incisal point and the origin.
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
