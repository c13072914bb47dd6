using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Evvovik.DataProcessing.Tools.Logging;

namespace Log
{
    /// <summary>
    /// This class encapsulates the calls to .NET functions from C++
    /// </summary>
    internal static class ManagedLogWrapper
    {
        /// <summary>
        /// The ILogger instance that logs are written
        /// </summary>
        private static ILogger _logger = new Evvovik.DataProcessing.Tools.Logging.Logger("INITIALLOGGER");

        #region IsLogEnabledFunctions to decicde whether to log or not - used by the c++ logging framework

        /// <summary>
        /// Determines whether [is debug enabled].
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsDebugEnabled()
        {
            // The U1 marshaling returns a one-byte bool to native callers instead of the default
            // four-byte Win32 BOOL. All five checks read the static INITIALLOGGER instance, not
            // the named loggers the write methods create.
            return _logger.IsDebugEnabled;
        }

        /// <summary>
        /// Determines whether [is information enabled].
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsInfoEnabled()
        {
            return _logger.IsInfoEnabled;
        }

        /// <summary>
        /// Determines whether [is warn enabled].
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsWarnEnabled()
        {
            return _logger.IsWarnEnabled;
        }

        /// <summary>
        /// Determines whether [is error enabled].
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsErrorEnabled()
        {
            return _logger.IsErrorEnabled;
        }

        /// <summary>
        /// Determines whether [is fatal enabled].
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsFatalEnabled()
        {
            return _logger.IsFatalEnabled;
        }
        #endregion

        #region functions called by c++ to access the different logging functions

        /// <summary>
        /// Gets the logger.
        /// </summary>
        /// <param name="loggerName">Name of the logger.</param>
        unsafe public static Logger GetLogger(sbyte* loggerName)
        {
            // Reads bytes up to the first null terminator and decodes them with the system ANSI
            // code page. The pointer must reference a terminated buffer.
            var managedLoggerName = new string(loggerName);
            return new Logger(managedLoggerName);
        }

        /// <summary>
        /// Gets the log string.
        /// </summary>
        /// <param name="logMessage">The log message.</param>

        unsafe public static string GetLogString(sbyte* logMessage)
        {
            // Copies the native text into a managed string, so the caller keeps ownership of its
            // buffer.
            return new string(logMessage);
        }

        /// <summary>
        /// Debug logger method
        /// </summary>
        /// <param name="loggerName">Name of the logger.</param>
        /// <param name="logMessage">The log message.</param>
        unsafe public static void Debug(sbyte* loggerName, sbyte* logMessage)
        {
            // If either pointer is null, the result is an empty string rather than an exception.
            var managedLogMessage = new string(logMessage);
            // A new Logger is built from the native name on every call, so no logger is kept
            // between calls.
            var logger = new Logger("" + new string(loggerName));
            logger.Debug(managedLogMessage);
        }

        /// <summary>
        /// Info logger method
        /// </summary>
        /// <param name="loggerName">Name of the logger.</param>
        /// <param name="logMessage">The log message.</param>
        unsafe public static void Info(sbyte* loggerName, sbyte* logMessage)
        {
            var managedLogMessage = new string(logMessage);
            var logger = new Logger("" + new string(loggerName));
            logger.Info(managedLogMessage);
        }

        /// <summary>
        /// Warning logger method
        /// </summary>
        /// <param name="loggerName">Name of the logger.</param>
        /// <param name="logMessage">The log message.</param>
        unsafe public static void Warn(sbyte* loggerName, sbyte* logMessage)
        {
            var managedLogMessage = new string(logMessage);
            var logger = new Logger(new string(loggerName));
            logger.Warn(managedLogMessage);
        }

        /// <summary>
        /// Error logger mthod
        /// </summary>
        /// <param name="loggerName">Name of the logger.</param>
        /// <param name="logMessage">The log message.</param>
        unsafe public static void Error(sbyte* loggerName, sbyte* logMessage)
        {
            var managedLogMessage = new string(logMessage);
            var logger = new Logger(new string(loggerName));
            logger.Error(managedLogMessage);
        }

        /// <summary>
        /// Fatal logger method
        /// </summary>
        /// <param name="loggerName">Name of the logger.</param>
        /// <param name="logMessage">The log message.</param>
        unsafe public static void Fatal(sbyte* loggerName, sbyte* logMessage)
        {
            var managedLogMessage = new string(logMessage);
            var logger = new Logger("" + new string(loggerName));
            logger.Fatal(managedLogMessage);
        }
        #endregion

    }
}
