/*
 * Lists message commands; implicit numbering runs from GetState at 0 to Accepted at 6.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines.Communication
{
    [Serializable]
    public enum Command
    {
        GetState,
        FinishedSync,
        FinishedAsync,
        Failed,
        Async,
        Sync,
        Accepted
    }
}
