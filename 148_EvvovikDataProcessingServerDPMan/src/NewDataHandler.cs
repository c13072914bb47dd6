/*
 * Delegate type of the NewData event, carrying the available data.
 */
using Evvovik.DataProcessing.Base.ComponentTypes;

namespace Evvovik.DataProcessing.Server.DPManager
{
    public delegate void NewDataHandler(object sender, DataAvailableEventArguments e);
}
