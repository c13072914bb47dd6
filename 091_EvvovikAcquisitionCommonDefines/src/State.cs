/*
 * Serializable run states numbered implicitly from unknown at 1 to reconstructioninprogress at 15,
 * so zero, the default, names no member; inserting a member renumbers every member after it.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public enum State
    {
        unknown = 1,
        initialized,
        running,
        stopped,
        paused,
        finished,
        failure,
        ready4xray,
        xray,
        scaninprogress,
        imageinprogress,
        ready4rescueimage,
        ready4recording,
        imagedatacomplete,
        reconstructioninprogress
    }
}
