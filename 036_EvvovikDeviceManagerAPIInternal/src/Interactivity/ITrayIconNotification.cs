using System;

namespace Evvovik.DeviceManager.API.Internal.Interactivity
{
    /// <summary>
    /// Provides a way to use the tray icon notifications.
    /// </summary>
    public interface ITrayIconNotification
    {
        /// <summary>
        /// Display a warning in the form of a tray icon popup, if set, invoking the onClick on a click on the tip.
        /// </summary>
        /// <param name="timeout">Timeout duration in seconds (from 10 to 30).</param>
        /// <param name="tipTitle">Title line.</param>
        /// <param name="tipText">Text of the tip.</param>
        /// <param name="onClick">Action to perform if someone clicks on the tip.</param>
        void ShowWarning(int timeout, string tipTitle, string tipText, Action onClick);

        /// <summary>
        /// Force the removal of the tray icon.
        /// </summary>
        void RemoveNotifyIcon();
    }
}
