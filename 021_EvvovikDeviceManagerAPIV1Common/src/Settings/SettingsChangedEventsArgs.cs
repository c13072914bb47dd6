namespace Evvovik.DeviceManager.API.V1.Common.Settings
{
    using System;

    /// <summary>
    /// Provides data for settings changed Events.
    /// </summary>
    /// <typeparam name="T">The type of the settings.</typeparam>
    public class SettingsChangedEventsArgs<T> : EventArgs
        where T : ISettingsObject
    {
        /// <summary>
        /// default constructor for <see cref="SettingsChangedEventsArgs{T}"/>
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        public SettingsChangedEventsArgs(T oldValue, T newValue)
        {
            // Either value may be default when a setting is first set or removed; this class does
            // not check them.
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        /// <summary>
        /// Gets the old value prior to to the current settings change.
        /// </summary>
        public T OldValue { get; }

        /// <summary>
        /// Gets the current value of the settings change.
        /// </summary>
        public T NewValue { get; }
    }
}
