/*
 * Metadata kind; FFPSnapshotDataV2 sits last at 7, apart from FFPSnapshotData at 3.
 */
namespace Evvovik.Acquisition.Common.Defines.Media
{
    public enum MetaDataKind
    {
        GeneralImageMetaData,
        FFPImageMetaData,
        ScanData,
        FFPSnapshotData,
        VolumeSliceMetaData,
        VolumeScanData,
        DataProcessing,
        FFPSnapshotDataV2
    }
}
