/*
 * Hands out loggers by name or by type; a type is reduced to its full name, and each call wraps
 * NLog's logger for that name in a new LoggerAdapter<object>.
 */
using System;
using JetBrains.Annotations;
using Evvovik.DeviceManager.API.V1.Common.Logging;

namespace Evvovik.DeviceManager.Logging
{
    [UsedImplicitly]
    public class LoggerFactory : ILoggerFactory
    {
        #region Implementation of ILogFactory
        public ILogger GetLogger(string name)
        {
            // The object type argument does not affect the name here, because the internal
            // constructor takes the already named NLog logger.
            return new LoggerAdapter<object>(NLog.LogManager.GetLogger(name));
        }

        public ILogger GetLogger(Type type)
        {
            return GetLogger(type.FullName);
        }
        #endregion
    }
}
