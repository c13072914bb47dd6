namespace Evvovik.DeviceManager.API.V1.Common.Logging
{
    using System;

    /// <summary>
    /// Defines the contract of the Evvovik logging tool.
    /// This contracts abstracts a the Evvovik Log engine.
    /// </summary>
    public interface ILogger
    {
        #region debug
        /// <summary>
        /// Logs a debug message.
        /// </summary>
        /// <param name="message">The message to log.</param>
        /// <param name="args">Optional list of message parameters.</param>
        void Debug(string message, params object[] args);

        /// <summary>
        /// Logs a debug message.
        /// </summary>
        /// <param name="message">The message to log.</param>
        void Debug(string message);

        /// <summary>
        /// Logs a debug message.
        /// </summary>
        /// <param name="message">The message to log.</param>
        /// <param name="exception">The exception to log.</param>
        void Debug(string message, Exception exception);
        #endregion debug

        #region info

        /// <summary>
        /// Logs a info message.
        /// </summary>
        /// <param name="message">The message to log.</param>
        /// <param name="exception">The exception to log.</param>
        void Info(string message, Exception exception);

        /// <summary>
        /// Logs a info message.
        /// </summary>
        /// <param name="message">The message to log.</param>
        /// <param name="args">Optional list of message parameters.</param>
        void Info(string message, params object[] args);

        /// <summary>
        /// Logs a info message.
        /// </summary>
        /// <param name="message">The message to log.</param>
        void Info(string message);
        #endregion info

        #region warning

        /// <summary>
        /// Logs a warning message.
        /// </summary>
        /// <param name="message">The message to log.</param>
        /// <param name="exception">The exception to log.</param>
        void Warn(string message, Exception exception);

        /// <summary>
        /// Logs a warning message.
        /// </summary>
        /// <param name="message">The message to log.</param>
        /// <param name="args">Optional list of message parameters.</param>
        void Warn(string message, params object[] args);

        /// <summary>
        /// Logs a warning message.
        /// </summary>
        /// <param name="message">The message to log.</param>
        void Warn(string message);
        #endregion warning

        #region error
        /// <summary>
        /// Logs an error message.
        /// </summary>
        /// <param name="message">The message to log.</param>
        /// <param name="exception">The exception to log.</param>
        void Error(string message, Exception exception);

        /// <summary>
        /// Logs an error message.
        /// </summary>
        /// <param name="exception">The exception to log.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="args">Optional list of message parameters.</param>
        void Error(Exception exception, string message, params object[] args);

        /// <summary>
        /// Logs an error message.
        /// </summary>
        /// <param name="message">The message to log.</param>
        /// <param name="args">Optional list of message parameters.</param>
        void Error(string message, params object[] args);
        
        /// <summary>
        /// Logs an error message.
        /// </summary>
        /// <param name="message">The message to log.</param>
        void Error(string message);
        #endregion error

        /// <summary>
        /// Logs trace messages.
        /// </summary>
        /// <param name="message">The message to log.</param>
        void Trace(string message);

        /// <summary>
        /// Logs trace messages.
        /// </summary>
        /// <param name="message">The message to log.</param>
        /// <param name="args">Optional list of message parameters.</param>
        void Trace(string message, params object[] args);

        /// <summary>
        /// Creates a new logger instance that automatically logs the specified property.
        /// </summary>
        /// <param name="propertyKey">The property key.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>A new logger instance.</returns>
        ILogger WithProperty(string propertyKey, object propertyValue);
    }
}
