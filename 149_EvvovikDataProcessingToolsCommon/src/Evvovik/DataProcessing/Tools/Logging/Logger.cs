using System.Globalization;
using NLog;

namespace Evvovik.DataProcessing.Tools.Logging
{
    /// <summary>
    /// ILogger over NLog; the logger name selects the NLog rules (targets come from the NLog configuration).
    /// </summary>
    public class Logger : ILogger
    {
        private readonly NLog.Logger _logger;

        public Logger(string name)
        {
            _logger = LogManager.GetLogger(string.IsNullOrEmpty(name) ? "DataProcessing" : name);
        }

        public bool IsTraceEnabled => _logger.IsTraceEnabled;

        public bool IsDebugEnabled => _logger.IsDebugEnabled;

        public bool IsInfoEnabled => _logger.IsInfoEnabled;

        public bool IsWarnEnabled => _logger.IsWarnEnabled;

        public bool IsErrorEnabled => _logger.IsErrorEnabled;

        public bool IsFatalEnabled => _logger.IsFatalEnabled;

        public void Trace(string message, params object[] args)
        {
            Log(NLog.LogLevel.Trace, message, args);
        }

        public void Debug(string message, params object[] args)
        {
            Log(NLog.LogLevel.Debug, message, args);
        }

        public void Info(string message, params object[] args)
        {
            Log(NLog.LogLevel.Info, message, args);
        }

        public void Warn(string message, params object[] args)
        {
            Log(NLog.LogLevel.Warn, message, args);
        }

        public void Error(string message, params object[] args)
        {
            Log(NLog.LogLevel.Error, message, args);
        }

        public void Fatal(string message, params object[] args)
        {
            Log(NLog.LogLevel.Fatal, message, args);
        }

        public string Format(string message, params object[] args)
        {
            if (message == null || args == null || args.Length == 0)
            {
                return message;
            }
            return string.Format(CultureInfo.InvariantCulture, message, args);
        }

        public void SetLevel(string level)
        {
            var minLevel = NLog.LogLevel.FromString(level);
            var config = LogManager.Configuration;
            if (config == null)
            {
                return;
            }
            foreach (var rule in config.LoggingRules)
            {
                if (minLevel == NLog.LogLevel.Off)
                {
                    rule.DisableLoggingForLevels(NLog.LogLevel.Trace, NLog.LogLevel.Fatal);
                }
                else
                {
                    rule.SetLoggingLevels(minLevel, NLog.LogLevel.Fatal);
                }
            }
            LogManager.ReconfigExistingLoggers();
        }

        private void Log(NLog.LogLevel level, string message, object[] args)
        {
            if (!_logger.IsEnabled(level))
            {
                return;
            }
            // Formatted here (not by NLog's message templates) so "{0}" placeholders and literal
            // braces in messages without arguments behave as with string.Format.
            _logger.Log(level, Format(message, args));
        }
    }
}
