namespace Evvovik.Api.AppServices.V3.Types.Media
{
    /// <summary>
    /// Marks a logical L or R direction, which can be assigned to the patient, and used to determine the correct raster image orientation (so that a picture taken on the right side of the body isn't mirrored as if it had been taken on the left side).
    /// </summary>
    /// <remarks>Corresponding semantic to DICOM 0x2,0x12</remarks>
    public class OrientationMarker
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public OrientationMarker() { }
        
        /// <summary>
        /// The marker text, e.g. "L"
        /// </summary>
        public string LRMark { get; set; }
        /// <summary>
        /// The position on the sensor, the Logical L or R should be placed once the raster image has been corrected)</summary>
        public Alignment2D LogicalPosition { get; set; }
    }
}
