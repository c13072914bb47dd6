/*
 * Declares four delegate types with the standard sender and EventArgs signature, used by the
 * AllInitialized, AllStopped, AllDataComplete and AllReleased events of IDPStatusHandler.
 */
using System;

namespace Evvovik.DataProcessing.Server.DPManager
{
    public delegate void AllInitializedHandler(object sender, EventArgs e);
    public delegate void AllStoppedHandler(object sender, EventArgs e);
    public delegate void AllDataCompleteHandler(object sender, EventArgs e);
    public delegate void AllReleasedHandler(object sender, EventArgs e);
}
