namespace Evvovik.DataProcessing.Server.Interfaces
{
    /// <summary>
    /// Indicator for content of package. Used in independency of other libraries.
    /// </summary>
    public enum PackageType
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// ImageData.
        /// </summary>
        ImageData = 1,
        /// <summary>
        /// DeviceProgram.
        /// </summary>
        DeviceProgram = 2,
        /// <summary>
        /// TrackData.
        /// </summary>
        TrackData = 3,
        /// <summary>
        /// RecordingDataBeginV1.
        /// </summary>
        RecordingDataBeginV1 = 4,
        /// <summary>
        /// RecordingDataBeginV2.
        /// </summary>
        RecordingDataBeginV2 = 5,
        /// <summary>
        /// RecordingDataEnd.
        /// </summary>
        RecordingDataEnd = 6,
        /// <summary>
        /// DeviceData.
        /// </summary>
        DeviceData = 7,
        /// <summary>
        /// CalibData.
        /// </summary>
        CalibData = 8,
        /// <summary>
        /// APKPData.
        /// </summary>
        APKPData = 9
    }
}
