namespace Evvovik.DeviceManager.API.V1.Common.Logging
{
    using System;

    /// <summary>
    /// Represents a logger that does absolutely nothing.
    /// </summary>
    public class NullLogger<T> : ILogger<T>
    {
        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static readonly NullLogger<T> Instance = new NullLogger<T>();

        /// <inheritdoc />
        public void Debug(string message, params object[] args)
        {
        }

        /// <inheritdoc />
        public void Debug(string message)
        {
        }

        /// <inheritdoc />
        public void Debug(string message, Exception exception)
        {
        }

        /// <inheritdoc />
        public void Error(string message, Exception exception)
        {
        }

        /// <inheritdoc />
        public void Error(Exception exception, string message, params object[] args)
        {
        }

        /// <inheritdoc />
        public void Error(string message, params object[] args)
        {
        }

        /// <inheritdoc />
        public void Error(string message)
        {
        }

        /// <inheritdoc />
        public void Info(string message, Exception exception)
        {
        }

        /// <inheritdoc />
        public void Info(string message, params object[] args)
        {
        }

        /// <inheritdoc />
        public void Info(string message)
        {
        }

        /// <inheritdoc />
        public void Trace(string message)
        {
        }

        /// <inheritdoc />
        public void Trace(string message, params object[] args)
        {
        }
        /// <inheritdoc />
            public ILogger<T> WithProperty(string propertyKey, object propertyValue) => new NullLogger<T>();

        /// <inheritdoc />
        ILogger ILogger.WithProperty(string propertyKey, object propertyValue) => WithProperty(propertyKey, propertyValue);

        /// <inheritdoc />
        public void Warn(string message, Exception exception)
        {
        }

        /// <inheritdoc />
        public void Warn(string message, params object[] args)
        {
        }

        /// <inheritdoc />
        public void Warn(string message)
        {
        }
    }
}
