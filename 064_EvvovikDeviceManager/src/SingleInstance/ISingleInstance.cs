/*
 * Declares one method taking a list of command-line arguments and returning a bool.
 */
using System.Collections.Generic;

namespace Evvovik.DeviceManager.SingleInstance
{
    public interface ISingleInstance
    {
        bool SignalExternalCommandLineArgs(IList<string> args);
    }
}
