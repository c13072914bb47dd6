/*
 * Builds a protobuf file descriptor from an embedded, Base64-encoded serialized descriptor and
 * declares the three enums it describes: processing states, result codes and file types. The
 * static constructor of DPGeneralReflection decodes the bytes and hands them, with the CLR enum
 * types, to FileDescriptor.FromGeneratedCode, so Descriptor is ready the first time the class is
 * touched. DPMessagesReflection lists this descriptor as its only dependency, so message fields
 * typed with these enums resolve against it. Each enum member's OriginalName attribute holds the
 * schema name used by reflection and JSON, while the integer value is what goes on the wire.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Evvovik.DataProcessing.DPManagerService {

/// <summary>
/// Holds the one FileDescriptor for this schema file, which declares only enums and no messages.
/// </summary>
public static class DPGeneralReflection {

  #region Descriptor
  /// <summary>
  /// Any read of this property runs the static constructor first, so it never returns null to a
  /// caller.
  /// </summary>
  public static pbr::FileDescriptor Descriptor {
    get { return descriptor; }
  }
  /// <summary>
  /// Assigned once, inside the static constructor, and never changed afterwards.
  /// </summary>
  private static pbr::FileDescriptor descriptor;

  static DPGeneralReflection() {
    // The concatenated text is decoded once per process; the bytes must stay exactly as they are,
    // because FromGeneratedCode parses them and pairs the enum types listed below with the enums
    // they declare.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "ChBEUF9HZW5lcmFsLnByb3RvEiZTaXJvbmEuRGF0YVByb2Nlc3NpbmcuRFBN",
          "YW5hZ2VyU2VydmljZSqMAgoTRGF0YVByb2Nlc3NpbmdTdGF0ZRImCiJEQVRB",
          "UFJPQ0VTU0lOR1NUQVRFX05PVElOSVRJQUxJWkVEEAASHQoZREFUQVBST0NF",
          "U1NJTkdTVEFURV9SRUFEWRABEiMKH0RBVEFQUk9DRVNTSU5HU1RBVEVfSU5J",
          "VElBTElaRUQQAhIiCh5EQVRBUFJPQ0VTU0lOR1NUQVRFX1BST0NFU1NJTkcQ",
          "AxIkCiBEQVRBUFJPQ0VTU0lOR1NUQVRFX0RBVEFDT01QTEVURRAEEiAKHERB",
          "VEFQUk9DRVNTSU5HU1RBVEVfUkVMRUFTRUQQBRIdChlEQVRBUFJPQ0VTU0lO",
          "R1NUQVRFX0VSUk9SEAYqtgEKB0RQX0NvZGUSFgoSRVJSQ19HRU5FUkFMX0VS",
          "Uk9SEAASGwoXRVJSQ19EQVRBX0NPUlJVUFRfRVJST1IQChIWChJFUlJDX05P",
          "X1hSQVlfRVJST1IQZBIaChVXQVJOQ19HRU5FUkFMX1dBUk5JTkcQ6AcSGgoV",
          "V0FSTkNfTUFSX0RFQUNUSVZBVEVEEOkHEiYKIVdBUk5DX1VORVhQRUNURURf",
          "TlVNQkVSX09GX0lNQUdFUxDqByqfCAoNUHJvdG9GaWxlVHlwZRIbChdQUk9U",
          "T19GSUxFX1RZUEVfVU5LTk9XThAAEh0KGVBST1RPX0ZJTEVfVFlQRV9DQUxJ",
          "QkRBVEEQARIgChxQUk9UT19GSUxFX1RZUEVfUkFXSU1BR0VEQVRBEAISHgoa",
          "UFJPVE9fRklMRV9UWVBFX0RFVklDRURBVEEQAxIpCiVQUk9UT19GSUxFX1RZ",
          "UEVfUkVDT1JESU5HREFUQV9CRUdJTlYxEGQSKQolUFJPVE9fRklMRV9UWVBF",
          "X1JFQ09SRElOR0RBVEFfQkVHSU5WMhBlEiUKIVBST1RPX0ZJTEVfVFlQRV9S",
          "RUNPUkRJTkdEQVRBX0VORBBmEh0KGVBST1RPX0ZJTEVfVFlQRV9UUkFDS0RB",
          "VEEQZxIpCiVQUk9UT19GSUxFX1RZUEVfQ09SUkVDVEVEUkFXSU1BR0VEQVRB",
          "EGgSJgoiUFJPVE9fRklMRV9UWVBFX1BST0NFU1NFRElNQUdFREFUQRBpEiIK",
          "HlBST1RPX0ZJTEVfVFlQRV9WT0xVTUVEQVRBQkxPQhBqEh8KG1BST1RPX0ZJ",
          "TEVfVFlQRV9WT0xVTUVTTElDRRBrEiEKHVBST1RPX0ZJTEVfVFlQRV9ERVZJ",
          "Q0VQUk9HUkFNEGwSIAocUFJPVE9fRklMRV9UWVBFX1BSRVZJRVdJTUFHRRBt",
          "Eh4KGlBST1RPX0ZJTEVfVFlQRV9QUk9KRUNUSU9OEG4SIgoeUFJPVE9fRklM",
          "RV9UWVBFX1ZPTFVNRU1FVEFEQVRBEG8SJAogUFJPVE9fRklMRV9UWVBFX1NF",
          "UlZJQ0VfRVhQT1NVUkUQcBIiCh5QUk9UT19GSUxFX1RZUEVfU0VSVklDRV9S",
          "RVNVTFQQcRInCiNQUk9UT19GSUxFX1RZUEVfQUNDRVBUQU5DRV9FWFBPU1VS",
          "RRByEiUKIVBST1RPX0ZJTEVfVFlQRV9BQ0NFUFRBTkNFX1JFU1VMVBBzEiYK",
          "IlBST1RPX0ZJTEVfVFlQRV9DT05TVEFOQ1lfRVhQT1NVUkUQdBIkCiBQUk9U",
          "T19GSUxFX1RZUEVfQ09OU1RBTkNZX1JFU1VMVBB1Eh8KG1BST1RPX0ZJTEVf",
          "VFlQRV9BUEtQX1BSRVJFURB2EhkKFVBST1RPX0ZJTEVfVFlQRV9ESUNPTRB3",
          "Eh8KG1BST1RPX0ZJTEVfVFlQRV9QQU5fUFJFQ0FMQxB4EicKI1BST1RPX0ZJ",
          "TEVfVFlQRV9WT0xVTUVTTElDRV9ST1RBVEVEEHkSJAogUFJPVE9fRklMRV9U",
          "WVBFX1ZPTFVNRVNMSUNFX1RJRkYQehIeChpQUk9UT19GSUxFX1RZUEVfVklB",
          "X1JFU1VMVBB7Eh8KGlBST1RPX0ZJTEVfVFlQRV9CWVRFX0FSUkFZEOcHYgZw",
          "cm90bzM="));
    // The empty dependency array means this descriptor stands alone. The three enum types are
    // matched to the descriptor's enums in declaration order, so reordering either side mismatches
    // them; the two nulls mean there are no extensions and no message types.
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { },
        new pbr::GeneratedClrTypeInfo(new[] { typeof(global::Evvovik.DataProcessing.DPManagerService.DataProcessingState), typeof(global::Evvovik.DataProcessing.DPManagerService.DP_Code), typeof(global::Evvovik.DataProcessing.DPManagerService.ProtoFileType), }, null, null));
  }
  #endregion

}
#region Enums
/// <summary>
///Internal DataProcessing state
/// </summary>
public enum DataProcessingState {
  /// <summary>
  /// Zero is the proto3 default, so a state that was never set reads as NotInitialized and is left
  /// off the wire when serialized.
  /// </summary>
  [pbr::OriginalName("DATAPROCESSINGSTATE_NOTINITIALIZED")] NotInitialized = 0,
  [pbr::OriginalName("DATAPROCESSINGSTATE_READY")] Ready = 1,
  [pbr::OriginalName("DATAPROCESSINGSTATE_INITIALIZED")] Initialized = 2,
  [pbr::OriginalName("DATAPROCESSINGSTATE_PROCESSING")] Processing = 3,
  [pbr::OriginalName("DATAPROCESSINGSTATE_DATACOMPLETE")] Datacomplete = 4,
  [pbr::OriginalName("DATAPROCESSINGSTATE_RELEASED")] Released = 5,
  [pbr::OriginalName("DATAPROCESSINGSTATE_ERROR")] Error = 6,
}

/// <summary>
/// Members prefixed Errc use values below 1000 (0, 10, 100) and members prefixed Warnc start at
/// 1000, leaving gaps between the numbers.
/// </summary>
public enum DP_Code {
  /// <summary>
  /// Because this member is zero, a DPM_Message whose Code was never set reads as ErrcGeneralError,
  /// and DPM_Message skips writing that field.
  /// </summary>
  [pbr::OriginalName("ERRC_GENERAL_ERROR")] ErrcGeneralError = 0,
  [pbr::OriginalName("ERRC_DATA_CORRUPT_ERROR")] ErrcDataCorruptError = 10,
  [pbr::OriginalName("ERRC_NO_XRAY_ERROR")] ErrcNoXrayError = 100,
  [pbr::OriginalName("WARNC_GENERAL_WARNING")] WarncGeneralWarning = 1000,
  [pbr::OriginalName("WARNC_MAR_DEACTIVATED")] WarncMarDeactivated = 1001,
  [pbr::OriginalName("WARNC_UNEXPECTED_NUMBER_OF_IMAGES")] WarncUnexpectedNumberOfImages = 1002,
}

/// <summary>
/// Values fall into three bands: 0 to 3, a contiguous run from 100 to 123, and 999 on its own.
/// </summary>
public enum ProtoFileType {
  /// <summary>
  /// Zero is the default, so a file type that was never set reads as Unknown and is not serialized.
  /// </summary>
  [pbr::OriginalName("PROTO_FILE_TYPE_UNKNOWN")] Unknown = 0,
  [pbr::OriginalName("PROTO_FILE_TYPE_CALIBDATA")] Calibdata = 1,
  [pbr::OriginalName("PROTO_FILE_TYPE_RAWIMAGEDATA")] Rawimagedata = 2,
  [pbr::OriginalName("PROTO_FILE_TYPE_DEVICEDATA")] Devicedata = 3,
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
  /// Sits apart from the other bands at 999, so adding a member between 124 and 998 does not
  /// collide with it.
  /// </summary>
  [pbr::OriginalName("PROTO_FILE_TYPE_BYTE_ARRAY")] ByteArray = 999,
}

#endregion

}

#endregion Designer generated code
