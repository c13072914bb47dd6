/*
 * A component that also publishes results through DataAvailable events.
 */
using System;

namespace Evvovik.DataProcessing.Base.ComponentTypes
{
    public interface IDataSink : IDPComponent
    {
        event EventHandler<DataAvailableEventArguments> DataAvailable;
    }
}
