/*
 * Serializable software-update enums: function codes and modes backed by long, result codes by
 * int.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public enum SWUPDATE_FUNCTION : long
    {
        /// <summary>
        /// InvalidFunction is zero; the real functions take 1 to 11.
        /// </summary>
        InvalidFunction = 0x00,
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
        GetSWUpdateProtocol
    }

    [Serializable]
    public enum SWUPDATE_MODE : long
    {
        Auto = 0,
        Version,
        Expert
    }

    [Serializable]
    public enum SWUPDATE_RESULT_CODE
    {
        /// <summary>
        /// Result codes start at 1, so zero matches no member.
        /// </summary>
        OK = 1,
        ErrorNotGranted = 2,
        ErrorExecution = 3,
        ErrorCancelled = 4,
        FAILED = 5,
        PartialIncomplete = 6
    }
}
