namespace Evvovik.DeviceManager.API.V1.Common.Logging
{
    using System;

    /// <summary>
    /// Both overloads return the non-generic ILogger; typed loggers come through ILogger&lt;T&gt;.
    /// </summary>
    public interface ILoggerFactory
    {
        /// <summary>
        /// Returns the logger associated with the specified name.
        /// </summary>
        /// <param name="name">The name of the logger.</param>
        /// <returns>The logger.</returns>
        ILogger GetLogger(string name);

        /// <summary>
        /// Gets a logger for the specified type.
        /// </summary>
        /// <param name="type">The type to create a logger for.</param>
        /// <returns>A logger instance.</returns>
        /// <remarks>This method is useful when the type to create a logger
        /// for is not known at compile time.</remarks>
        ILogger GetLogger(Type type);
    }
}
