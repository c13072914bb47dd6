using System;

namespace Evvovik.DeviceManager.Common.Tools.Commands
{
    /// <summary>
    /// Receives the exceptions of an AsyncCommand started from the UI, where nobody awaits it.
    /// </summary>
    public interface IErrorHandler
    {
        void HandleError(Exception ex);
    }
}
