/*
 * Tags each package passed to ProcessDataPackage or SetPrerequisite. The explicit values keep the
 * numbering fixed, and zero means Unknown.
 */
namespace Evvovik.DataProcessing.Server.DPManager
{
    public enum PackageType
    {
        Unknown = 0,
        ImageData = 1,
        DeviceProgram = 2,
        TrackData = 3,
        RecordingDataBeginV1 = 4,
        RecordingDataBeginV2 = 5,
        RecordingDataEnd = 6,
        DeviceData = 7,
        CalibData = 8,
        APKPData = 9
    }
}
