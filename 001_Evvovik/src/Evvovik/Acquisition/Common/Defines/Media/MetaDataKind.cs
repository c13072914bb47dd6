/*
 * Every kind has an explicit value from 0 to 7, so reordering members changes no number.
 */
namespace Evvovik.Acquisition.Common.Defines.Media
{
  public enum MetaDataKind
  {
    GeneralImageMetaData = 0,
    FFPImageMetaData     = 1,
    ScanData             = 2,
    FFPSnapshotData      = 3,
    VolumeSliceMetaData  = 4,
    VolumeScanData       = 5,
    DataProcessing       = 6,
    FFPSnapshotDataV2    = 7,
  }
}
