/*
 * Declares the kinds of file the service exchanges as a protobuf enum. Each member carries its
 * wire name in OriginalName, but messages store only the number, so changing a number alters how
 * stored or sent data decodes. The values form three blocks: 0 to 3, a run from 100 to 123, and a
 * lone 999. A number received that is not listed here still parses, and shows up as an unnamed
 * cast value rather than a member.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Evvovik.DataProcessing.DPManagerService {

#region Enums
/// <summary>
///** enums like DeviceDefineBs in the format [A-Z0-9_]+  */
/// </summary>
public enum ProtoFileType {
  /// <summary>
  /// Zero is what any field of this type reads as when the sender left it unset, so Unknown also
  /// stands for a missing value.
  /// </summary>
  [pbr::OriginalName("PROTO_FILE_TYPE_UNKNOWN")] Unknown = 0,
  [pbr::OriginalName("PROTO_FILE_TYPE_CALIBDATA")] Calibdata = 1,
  [pbr::OriginalName("PROTO_FILE_TYPE_RAWIMAGEDATA")] Rawimagedata = 2,
  [pbr::OriginalName("PROTO_FILE_TYPE_DEVICEDATA")] Devicedata = 3,
  /// <summary>
  /// Numbering jumps from 3 to 100. The gap holds no members, so a new member can take a free
  /// number without renumbering existing ones.
  /// </summary>
  [pbr::OriginalName("PROTO_FILE_TYPE_RECORDINGDATA_BEGINV1")] RecordingdataBeginv1 = 100,
  [pbr::OriginalName("PROTO_FILE_TYPE_RECORDINGDATA_BEGINV2")] RecordingdataBeginv2 = 101,
  [pbr::OriginalName("PROTO_FILE_TYPE_RECORDINGDATA_END")] RecordingdataEnd = 102,
  [pbr::OriginalName("PROTO_FILE_TYPE_TRACKDATA")] Trackdata = 103,
  [pbr::OriginalName("PROTO_FILE_TYPE_CORRECTEDRAWIMAGEDATA")] Correctedrawimagedata = 104,
  [pbr::OriginalName("PROTO_FILE_TYPE_PROCESSEDIMAGEDATA")] Processedimagedata = 105,
  [pbr::OriginalName("PROTO_FILE_TYPE_VOLUMEDATABLOB")] Volumedatablob = 106,
  [pbr::OriginalName("PROTO_FILE_TYPE_VOLUMESLICE")] Volumeslice = 107,
  [pbr::OriginalName("PROTO_FILE_TYPE_DEVICEPROGRAM")] Deviceprogram = 108,
  [pbr::OriginalName("PROTO_FILE_TYPE_PREVIEWIMAGE")] Previewimage = 109,
  [pbr::OriginalName("PROTO_FILE_TYPE_PROJECTION")] Projection = 110,
  [pbr::OriginalName("PROTO_FILE_TYPE_VOLUMEMETADATA")] Volumemetadata = 111,
  [pbr::OriginalName("PROTO_FILE_TYPE_SERVICE_EXPOSURE")] ServiceExposure = 112,
  [pbr::OriginalName("PROTO_FILE_TYPE_SERVICE_RESULT")] ServiceResult = 113,
  [pbr::OriginalName("PROTO_FILE_TYPE_ACCEPTANCE_EXPOSURE")] AcceptanceExposure = 114,
  [pbr::OriginalName("PROTO_FILE_TYPE_ACCEPTANCE_RESULT")] AcceptanceResult = 115,
  [pbr::OriginalName("PROTO_FILE_TYPE_CONSTANCY_EXPOSURE")] ConstancyExposure = 116,
  [pbr::OriginalName("PROTO_FILE_TYPE_CONSTANCY_RESULT")] ConstancyResult = 117,
  [pbr::OriginalName("PROTO_FILE_TYPE_APKP_PREREQ")] ApkpPrereq = 118,
  [pbr::OriginalName("PROTO_FILE_TYPE_DICOM")] Dicom = 119,
  [pbr::OriginalName("PROTO_FILE_TYPE_PAN_PRECALC")] PanPrecalc = 120,
  [pbr::OriginalName("PROTO_FILE_TYPE_VOLUMESLICE_ROTATED")] VolumesliceRotated = 121,
  [pbr::OriginalName("PROTO_FILE_TYPE_VOLUMESLICE_TIFF")] VolumesliceTiff = 122,
  [pbr::OriginalName("PROTO_FILE_TYPE_VIA_RESULT")] ViaResult = 123,
  /// <summary>
  /// 999 stands apart from the 100 to 123 run, so extending that run up to 998 leaves this value
  /// untouched.
  /// </summary>
  [pbr::OriginalName("PROTO_FILE_TYPE_BYTE_ARRAY")] ByteArray = 999,
}

#endregion

}

#endregion Designer generated code
