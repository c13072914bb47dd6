using System.Diagnostics;

namespace Evvovik.Api.AppServices.V4.Types.Media
{
    /// <summary>
    /// The debugger shows every nested part through its ToString(). A part that was never set shows
    /// as empty, and Rotation also shows empty while it is null.
    /// </summary>
    [DebuggerDisplay("AccumulatedAcquisitionInfo " +
                     "GeneralAcquisitionInfo = '{GeneralAcquisitionInfo}', " +
                     "AutoCorrAcquisitionInfo = '{AutoCorrAcquisitionInfo}', " +
                     "OrientationMarker = '{OrientationMarker}', " +
                     "SpatialInformation = '{SpatialInformation}', " +
                     "SimpleMaterialInformation = '{SimpleMaterialInformation}', " +
                     "Rotation = '{Rotation}', " +
                     "ImageProcessingHints = '{ImageProcessingHints}', " +
                     "ExposureQuality = '{ExposureQuality}'")]
    public class AccumulatedAcquisitionInfo
    {
        /// <summary>
        /// All parts start null, so consumers must expect any of them to be absent. Rotation uses
        /// double? so that "not rotated by 0" and "no rotation recorded" stay distinct.
        /// </summary>
        public AccumulatedAcquisitionInfo()
        {
        }

        /// <summary>
        /// General GeneralAcquisitionInfo of an image
        /// </summary>
        public GeneralAcquisitionInfo GeneralAcquisitionInfo
        { get; set; }

        /// <summary>
        /// Auto correction GeneralAcquisitionInfo of an image
        /// </summary>
        public AutoCorrAcquisitionInfo AutoCorrAcquisitionInfo
        { get; set; }

        /// <summary>
        /// Marker defining the orientation of the anatomic structures in the image
        /// </summary>
        public OrientationMarker OrientationMarker
        { get; set; }

        /// <summary>
        /// Spatial arrangement of the image (orientation, inverted ...)
        /// </summary>
        public SpatialInformation SpatialInformation
        { get; set; }

        /// <summary>
        /// The simple material information.
        /// </summary>
        public SimpleMaterialInformation SimpleMaterialInformation
        { get; set; }

        /// <summary>
        /// Denotes the rotation of the process monitoring image.
        /// </summary>
        /// <value>The rotation of the process monitoring image.</value>
        public double? Rotation
        { get; set; }

        /// <summary>
        /// Gets or sets the image processing hints for applying a dedicated image processing on the server.
        /// </summary>
        public ImageProcessingHints ImageProcessingHints
        { get; set; }

        /// <summary>
        /// The quality of the exposure
        /// </summary>
        public ExposureQuality ExposureQuality
        { get; set; }
    }
}
