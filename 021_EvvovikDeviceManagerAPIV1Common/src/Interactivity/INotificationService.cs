namespace Evvovik.DeviceManager.API.V1.Common.Interactivity
{
    using System;

    /// <summary>
    /// Specifies the contract for TopBar notifications
    /// </summary>
    public interface INotificationService
    {
        /// <summary>
        /// Shows a success notification.
        /// </summary>
        /// <param name="message">the message string</param>
        void ShowSuccess(string message);

        /// <summary>
        /// Shows a success notification.
        /// </summary>
        /// <param name="message">the message string</param>
        /// <param name="onClick">callback when the notification is clicked</param>
        void ShowSuccess(string message, Action onClick);

        /// <summary>
        /// Shows an informational notification.
        /// </summary>
        /// <param name="message">the message string</param>
        void ShowInformation(string message);

        /// <summary>
        /// Shows an informational notification.
        /// </summary>
        /// <param name="message">the message string</param>
        /// <param name="onClick">callback when the notification is clicked</param>
        void ShowInformation(string message, Action onClick);

        /// <summary>
        /// Shows a warning notification.
        /// </summary>
        /// <param name="message">the message string</param>
        void ShowWarning(string message);

        /// <summary>
        /// Shows a warning notification.
        /// </summary>
        /// <param name="message">the message string</param>
        /// <param name="onClick">callback when the notification is clicked</param>
        void ShowWarning(string message, Action onClick);

        /// <summary>
        /// Shows an error notification.
        /// </summary>
        /// <param name="message">the message string</param>
        void ShowError(string message);

        /// <summary>
        /// Shows an error notification.
        /// </summary>
        /// <param name="message">the message string</param>
        /// <param name="onNotificationClick">callback when the notification is clicked</param>
        void ShowError(string message, Action onNotificationClick);

        /// <summary>
        /// Clears the notification with the matching message string
        /// </summary>
        /// <param name="message">the message string to match</param>
        void Clear(string message);

        /// <summary>
        /// Clears the notification area
        /// </summary>
        void Clear();
    }
}
