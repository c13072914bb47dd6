namespace Evvovik.DeviceManager.API.V1.Common.Logging
{
    /// <summary>
    /// A generic interface for logging where the category name is derived from
    /// the specified <typeparam name="TCategoryName">type name.</typeparam>
    /// Generally used to enable activation of a named <see cref="ILogger"/> through
    /// dependency injection.
    /// </summary>
    /// <typeparam name="TCategoryName">The type who's name is used for the logger category name.</typeparam>
    public interface ILogger<out TCategoryName> : ILogger
    {
        /// <summary>
        /// Creates a new logger instance that automatically logs the specified property.
        /// </summary>
        /// <param name="propertyKey">The property key.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>A new logger instance.</returns>
        new ILogger<TCategoryName> WithProperty(string propertyKey, object propertyValue);
    }
}
