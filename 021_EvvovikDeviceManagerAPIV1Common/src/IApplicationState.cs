namespace Evvovik.DeviceManager.API.V1.Common
{
    using System;
    using System.ComponentModel;

    using Evvovik.DeviceManager.API.V1.Common.DeviceManagement;

    /// <summary>
    ///     Declares operations for globally shared application state.
    /// </summary>
    public interface IApplicationState : INotifyPropertyChanged
    {
        #region service mode related

        /// <summary>
        ///     Gets a value indicating whether the application is in service mode.
        /// </summary>
        bool IsInServiceMode { get; }

        /// <summary>
        ///     Enters service mode providing a password for security.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns>True, if service mode was entered, otherwise false.</returns>
        bool EnterServiceMode(string password);

        /// <summary>
        /// Checks, whether the given password is the currently stored service password
        /// </summary>
        /// <param name="toCheck">the to validate password</param>
        /// <returns>True, if password is equal the currently stored one</returns>
        bool IsCorrectServicePassword(string toCheck);

        #endregion

        #region current device related

        /// <summary>
        ///     Gets the current device.
        /// </summary>
        IDevice CurrentDevice { get; }

        /// <summary>
        ///     Sets the current device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="onDeviceClose">action that should be executed on closing the device application</param>
        void SetCurrentDevice(IDevice device, Action onDeviceClose);

        /// <summary>
        ///     Closes the current device. Executes base.Dispose on corresponding device channels, sets the respective
        ///     frame visibility to false and removes device related entries from Service Locator singletons.
        /// </summary>
        /// <param name="executeOnClose">Whether the action registered for closing the device is executed.</param>
        void CloseCurrentDevice(bool executeOnClose = false);

        #endregion
    }
}
