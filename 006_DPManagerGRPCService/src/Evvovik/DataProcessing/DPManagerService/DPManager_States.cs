/*
 * Protocol Buffers enums for the result codes and processing states exchanged with the service;
 * each OriginalName attribute keeps the name used in the schema.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pbr = global::Google.Protobuf.Reflection;

namespace Evvovik.DataProcessing.DPManagerService {

  /// <summary>
  /// Error codes sit below 1000 and warning codes from 1000 up, as the ERRC and WARNC prefixes
  /// show.
  /// </summary>
  public enum DP_Code {
    [pbr::OriginalName("ERRC_GENERAL_ERROR")] ErrcGeneralError = 0,
    [pbr::OriginalName("ERRC_DATA_CORRUPT_ERROR")] ErrcDataCorruptError = 10,
    [pbr::OriginalName("ERRC_NO_XRAY_ERROR")] ErrcNoXrayError = 100,
    [pbr::OriginalName("WARNC_GENERAL_WARNING")] WarncGeneralWarning = 1000,
    [pbr::OriginalName("WARNC_MAR_DEACTIVATED")] WarncMarDeactivated = 1001,
    [pbr::OriginalName("WARNC_UNEXPECTED_NUMBER_OF_IMAGES")] WarncUnexpectedNumberOfImages = 1002,
  }

  /// <summary>
  /// Error is the state DPManagerSession reports when memory is insufficient for initialisation.
  /// </summary>
  public enum DataProcessingState {
    [pbr::OriginalName("DATAPROCESSINGSTATE_NOTINITIALIZED")] Notinitialized = 0,
    [pbr::OriginalName("DATAPROCESSINGSTATE_READY")] Ready = 1,
    [pbr::OriginalName("DATAPROCESSINGSTATE_INITIALIZED")] Initialized = 2,
    [pbr::OriginalName("DATAPROCESSINGSTATE_PROCESSING")] Processing = 3,
    [pbr::OriginalName("DATAPROCESSINGSTATE_DATACOMPLETE")] Datacomplete = 4,
    [pbr::OriginalName("DATAPROCESSINGSTATE_RELEASED")] Released = 5,
    [pbr::OriginalName("DATAPROCESSINGSTATE_ERROR")] Error = 6,
  }

}

#endregion Designer generated code
