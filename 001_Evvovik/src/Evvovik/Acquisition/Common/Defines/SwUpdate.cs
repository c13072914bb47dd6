/*
 * Software-update function codes, modes and result codes. The function and mode enums are
 * long-backed, with InvalidFunction and Auto at 0; the result codes start with OK at 1, so their
 * default 0 is unnamed.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines
{
  [Serializable]
  public enum SWUPDATE_FUNCTION : long
  {
    InvalidFunction,
    SWUpdateStart,
    SWUpdateMode,
    GetSWUpdateState,
    SWUpdateCancel,
    ShowSWUpdateProtocol,
    DoSWUpdate,
    SWUpdateSelSWVersion,
    GetSWUpdateSWVersionDetails,
    GetSWUpdateDeviceVersions,
    SWUpdateDeviceUpdate,
    GetSWUpdateProtocol,
  };


  [Serializable]
  public enum SWUPDATE_MODE : long
  {
    Auto = 0,
    Version,
    Expert
  };


  [Serializable]
  public enum SWUPDATE_RESULT_CODE
  {
    OK = 1,
    ErrorNotGranted,
    ErrorExecution,
    ErrorCancelled,
    FAILED,
    PartialIncomplete,
  };
}
