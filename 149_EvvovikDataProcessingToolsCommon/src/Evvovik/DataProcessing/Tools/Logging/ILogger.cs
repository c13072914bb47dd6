namespace Evvovik.DataProcessing.Tools.Logging
{
    /// <summary>
    /// Named logger of the data processing; messages use string.Format placeholders ({0}, {1} ...).
    /// </summary>
    public interface ILogger
    {
        bool IsTraceEnabled { get; }

        bool IsDebugEnabled { get; }

        bool IsInfoEnabled { get; }

        bool IsWarnEnabled { get; }

        bool IsErrorEnabled { get; }

        bool IsFatalEnabled { get; }

        void Trace(string message, params object[] args);

        void Debug(string message, params object[] args);

        void Info(string message, params object[] args);

        void Warn(string message, params object[] args);

        void Error(string message, params object[] args);

        void Fatal(string message, params object[] args);

        /// <summary>
        /// Formats like the log methods do, without logging.
        /// </summary>
        string Format(string message, params object[] args);

        /// <summary>
        /// Sets the minimum level ("Trace", "Debug", "Info", "Warn", "Error", "Fatal", "Off") of all logging rules.
        /// </summary>
        void SetLevel(string level);
    }
}
