namespace Evvovik.DeviceManager.API.V1.Xray.Types.Media
{
    /// <summary>
    /// Enumeration of possible sensor orientations for a intraoral sensor.
    /// </summary>
    public enum IntraoralSensorOrientation
    {
        /// <summary>
        /// The sensor orientation is 0 degrees, meaning it is not rotated at all.
        /// </summary>
        Rad0 = 0,

        /// <summary>
        /// The sensor orientation is 90 degrees (1.57 rad), meaning it is rotated 90
        /// degrees (1.57 radians).
        /// </summary>
        Rad90 = 1,

        /// <summary>
        /// The sensor orientation is 180 degrees, meaning it is rotated 180 degrees.
        /// </summary>
        Rad180 = 2,

        /// <summary>
        /// The sensor orientation is 270 degrees (-1.57 rad), meaning it is rotated
        /// -90 degrees (-1.57 radians).
        /// </summary>
        Rad270 = 3
    }
}
