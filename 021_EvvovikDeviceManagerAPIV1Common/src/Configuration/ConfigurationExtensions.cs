namespace Evvovik.DeviceManager.API.V1.Common.Configuration
{
    using System;
    using System.ComponentModel;
    using System.Reflection;

    /// <summary>
    /// <see cref="IConfiguration"/> extension methods.
    /// </summary>
    public static class ConfigurationExtensions
    {
        /// <summary>
        /// Gets a configuration value.
        /// </summary>
        /// <typeparam name="T">The type of the value to convert it to.</typeparam>
        /// <param name="configuration">The configuration.</param>
        /// <param name="key">The configuration key.</param>
        /// <returns>The value.</returns>
        /// <example>
        /// Assumes configuration key 'Ports:1:PortType' exists with a value of 'IntegratedCamera':
        /// <code>
        /// var portType = configuration.GetValue&lt;PortType&gt;("Ports:1:PortType");
        /// </code>
        /// </example>
        public static T GetValue<T>(this IConfiguration configuration, string key)
        {
            // A missing key gives default(T), e.g. 0 for int and null for reference types.
            return GetValue(configuration, key, default(T));
        }

        /// <summary>
        /// Gets a configuration value.
        /// </summary>
        /// <typeparam name="T">The type of the value to convert it to.</typeparam>
        /// <param name="configuration">The configuration.</param>
        /// <param name="key">The configuration key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The value.</returns>
        /// <example>
        /// Assumes configuration key 'Delay' exists with a string value of '10':
        /// <code>
        /// var delay = configuration.GetValue&lt;TimeSpan&gt;("Delay");
        /// </code>
        /// </example>
        public static T GetValue<T>(this IConfiguration configuration, string key, T defaultValue)
        {
            return (T)GetValue(configuration, typeof(T), key, defaultValue);
        }

        /// <summary>
        /// Gets a configuration value.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="type">The type of the value to convert it to.</param>
        /// <param name="key">The configuration key.</param>
        /// <returns>
        /// The value.
        /// </returns>
        public static object GetValue(this IConfiguration configuration, Type type, string key)
        {
            return GetValue(configuration, type, key, defaultValue: null);
        }

        /// <summary>
        /// Gets a configuration value.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="type">The type of the value to convert it to.</param>
        /// <param name="key">The configuration key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>
        /// The value.
        /// </returns>
        public static object GetValue(this IConfiguration configuration, Type type, string key, object defaultValue)
        {
            // Only a null section value falls back to the default; an empty string is still
            // converted.
            var value = configuration.GetSection(key).Value;
            if (value != null)
            {
                return ConvertValue(type, value);
            }

            return defaultValue;
        }

        private static bool TryConvertValue(Type type, string value, out object result, out Exception error)
        {
            error = null;
            result = null;
            // Target type object returns the raw string unchanged.
            if (type == typeof(object))
            {
                result = value;
                return true;
            }

            if (type.GetTypeInfo().IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                // An empty string maps to null for Nullable<T>, e.g. "" as int? yields null, not
                // an error.
                if (string.IsNullOrEmpty(value))
                {
                    // Null is a valid value for Nullable<T>
                    return true;
                }

                return TryConvertValue(Nullable.GetUnderlyingType(type), value, out result, out error);
            }

            var typeConverter = TypeDescriptor.GetConverter(type);
            // Types without a string converter return false with no error, so ConvertValue then
            // returns null.
            if (typeConverter.CanConvertFrom(typeof(string)))
            {
                try
                {
                    // Invariant parsing, so "1.5" reads the same whatever the current culture.
                    result = typeConverter.ConvertFromInvariantString(value);
                }
                catch (Exception ex)
                {
                    // The original exception is kept as inner; the method still returns true and
                    // the caller checks error.
                    error = new InvalidOperationException("Failed to convert from invariant string.", ex);
                }

                return true;
            }

            return false;
        }

        private static object ConvertValue(Type type, string value)
        {
            object result;
            Exception error;

            TryConvertValue(type, value, out result, out error);

            if (error != null)
            {
                // Conversion failures reach the caller as InvalidOperationException rather than
                // returning the default.
                throw error;
            }

            return result;
        }
    }
}
