using System;
using NLog;

namespace Evvovik.Acquisition.Common.Logging
{
    /// <summary>
    /// Writes to the NLog logger named after TCategoryName; registered in DI for ILogger&lt;T&gt;.
    /// </summary>
    public class LoggerAdapter<TCategoryName> : ILogger<TCategoryName>
    {
        private readonly Logger _logger = LogManager.GetLogger(typeof(TCategoryName).FullName);

        public void Debug(string message, params object[] args) => _logger.Debug(message, args);

        public void Debug(string message, Exception exception) => _logger.Debug(exception, message);

        public void Info(string message, params object[] args) => _logger.Info(message, args);

        public void Info(string message, Exception exception) => _logger.Info(exception, message);

        public void Warn(string message, params object[] args) => _logger.Warn(message, args);

        public void Warn(string message, Exception exception) => _logger.Warn(exception, message);

        public void Error(string message, params object[] args) => _logger.Error(message, args);

        public void Error(string message, Exception exception) => _logger.Error(exception, message);

        public void Trace(string message, params object[] args) => _logger.Trace(message, args);
    }
}
