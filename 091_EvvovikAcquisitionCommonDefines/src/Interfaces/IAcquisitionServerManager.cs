using static Evvovik.Acquisition.Common.Defines.Interfaces.ObserverInterfaces;
using Evvovik.Acquisition.Common.Defines;
using System;

namespace Evvovik.Acquisition.Common.Defines.Interfaces
{
    /// <summary>
    /// Interface for the Acquisition Server Manager
    /// Inherits ObserverInterfaces.ISubject, so it could be observered
    /// </summary>
    public interface IAcquisitionServerManager : ISubject, IDisposable
    {
        /// <summary>
        /// Gives the status on demand, while ISubject lets observers be notified of changes.
        /// </summary>
        AcquisitionServerStatus GetStatus();
    }
}
