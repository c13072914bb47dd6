/*
 * Adapts an NLog logger to the application's logging interface and to Prism's ILoggerFacade by
 * forwarding every call to the NLog method for the same level. The public constructor names the
 * NLog logger after the full name of the type argument. The internal constructor wraps an existing
 * NLog logger, which is how WithProperty returns a derived adapter. Overloads that take an
 * exception reorder the arguments because NLog expects the exception first and the message second.
 */
using System;
using JetBrains.Annotations;
using NLog;
using Prism.Logging;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using ILogger = Evvovik.DeviceManager.API.V1.Common.Logging.ILogger;

namespace Evvovik.DeviceManager.Logging
{
    /// <summary>
    /// Used on constructor injection. Gets logging per class hierarchy.
    /// </summary>
    /// <typeparam name="TLoggerType">The type of the class into which the logger is injected</typeparam>
    [UsedImplicitly]
    public class LoggerAdapter<TLoggerType> : Evvovik.DeviceManager.API.V1.Common.Logging.ILogger<TLoggerType>, ILoggerFacade
    {
        /// <summary>
        /// Never reassigned, so a logger with extra properties is always a new adapter and this
        /// instance keeps its own property set.
        /// </summary>
        private readonly Logger _logger;

        /// <summary>
        /// For with property support.
        /// </summary>
        /// <param name="inner"></param>
        internal LoggerAdapter(Logger inner)
        {
            _logger = inner;
        }

        public LoggerAdapter()
        {
            // Example: LoggerAdapter<Foo.Bar> writes under the logger name "Foo.Bar", so NLog
            // rules filtering on that name apply to every class that injects it.
            _logger = LogManager.GetLogger(typeof(TLoggerType).FullName);
        }

        #region Implementation of ILogger
        public void Debug(string message, params object[] args)
        {
            _logger.Debug(message, args);
        }

        public void Debug(string message)
        {
            _logger.Debug(message);
        }

        public void Debug(string message, Exception exception)
        {
            // The exception goes first so that NLog attaches it as the exception and does not
            // treat it as a format argument.
            _logger.Debug(exception, message);
        }

        public void Info(string message, Exception exception)
        {
            _logger.Info(exception, message);
        }

        public void Info(string message, params object[] args)
        {
            _logger.Info(message, args);
        }

        public void Info(string message)
        {
            _logger.Info(message);
        }

        public void Warn(string message, Exception exception)
        {
            _logger.Warn(exception, message);
        }

        public void Warn(string message, params object[] args)
        {
            _logger.Warn(message, args);
        }

        public void Warn(string message)
        {
            _logger.Warn(message);
        }

        public void Error(string message, Exception exception)
        {
            _logger.Error(exception, message);
        }

        public void Error(Exception exception, string message, params object[] args)
        {
            _logger.Error(exception, message, args);
        }

        public void Error(string message, params object[] args)
        {
            _logger.Error(message, args);
        }

        public void Error(string message)
        {
            _logger.Error(message);
        }

        public void Trace(string message)
        {
            // Goes through Log with LogLevel.Trace, which writes at the same level as the Trace
            // overload below.
            _logger.Log(LogLevel.Trace, message);
        }

        public void Trace(string message, params object[] args)
        {
            _logger.Trace(message, args);
        }

        public Evvovik.DeviceManager.API.V1.Common.Logging.ILogger<TLoggerType> WithProperty(string propertyKey, object propertyValue)
        {
            // NLog's WithProperty result is wrapped in a fresh adapter, so the property is added
            // to every event from the returned logger and never to this one.
            return new LoggerAdapter<TLoggerType>(_logger.WithProperty(propertyKey, propertyValue));
        }

        /// <summary>
        /// The non-generic interface member forwards to the generic one, so both paths return the
        /// same kind of adapter.
        /// </summary>
        ILogger ILogger.WithProperty(string propertyKey, object propertyValue) => WithProperty(propertyKey, propertyValue);
        #endregion

        #region Implementation of ILoggerFacade

        /// <summary>
        /// Only the category picks the level and the priority is ignored; Category.Exception is
        /// written as Error, and a category with no case here writes nothing.
        /// </summary>
        public void Log(string message, Category category, Priority priority)
        {
            switch (category)
            {
                case Category.Debug:
                    _logger.Debug(message);
                    break;
                case Category.Info:
                    _logger.Info(message);
                    break;
                case Category.Warn:
                    _logger.Warn(message);
                    break;
                case Category.Exception:
                    _logger.Error(message);
                    break;
            }
        }
        #endregion
    }
}
