/*
 * Shows a notification-area icon while the main window is hidden during a background start, with
 * Open and Close menu items and warning balloons. Requests to open the window that arrive before
 * SetStartupFinished are held in a flag and replayed when it is called. The icon disposes itself
 * once the main window is shown or activated, or when the application exits.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows;
using WinForms = System.Windows.Forms;

namespace Evvovik.DeviceManager.Startup
{
    class DevManTrayIcon : API.Internal.Interactivity.ITrayIconNotification
    {
        private WinForms.NotifyIcon _notifyIcon;
        private bool _startupFinished;
        private bool _showWindowRequested;

        public void Show()
        {
            // Each call builds a new NotifyIcon, and the icon image is taken from the entry
            // executable.
            _notifyIcon = new WinForms.NotifyIcon
            {
                Icon = Icon.ExtractAssociatedIcon(Assembly.GetEntryAssembly().Location),
                Text = "Valtara Evvovik Device Manager",
                Visible = true,
                ContextMenu = new WinForms.ContextMenu(new[]
                                                   {
                                                       new WinForms.MenuItem(Properties.Resources.Open, OnOpenClick),
                                                       new WinForms.MenuItem(Properties.Resources.Close, OnExitClick)
                                                   })
            };

            _notifyIcon.DoubleClick += NotifyIconOnClick;

            // Activating the main window by any route removes the icon, so the icon does not
            // linger beside a visible window.
            if(Application.Current.MainWindow != null)
                Application.Current.MainWindow.Activated += (_, _) => RemoveNotifyIcon();

            Application.Current.Exit += (_, _) => RemoveNotifyIcon();
        }

        public void RemoveNotifyIcon()
        {
            // After the first call the field is null, so repeated calls do nothing.
            if (_notifyIcon != null)
            {
                _notifyIcon.Visible = false;
                _notifyIcon.Dispose();
                _notifyIcon = null;
            }
        }

        private void OnOpenClick(object sender, EventArgs e)
        {
            ShowWindow();
        }

        private void ShowWindow()
        {
            // Startup has not finished, so the request is remembered and SetStartupFinished
            // replays it.
            if (!_startupFinished)
            {
                _showWindowRequested = true;
                return;
            }

            if (Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.Show();
                Application.Current.MainWindow.ShowInTaskbar = true;
                Application.Current.MainWindow.Focus();
                RemoveNotifyIcon();
            }
        }

        private void OnExitClick(object sender, EventArgs e)
        {
            Application.Current?.Shutdown();
        }

        private void NotifyIconOnClick(object sender, EventArgs e)
        {
            ShowWindow();
        }

        public void SetStartupFinished()
        {
            _startupFinished = true;

            if (_showWindowRequested)
            {
                ShowWindow();
            }
        }

        public void ShowWarning(int timeout, string tipTitle, string tipText, Action onClick)
        {
            // Creates the icon on demand when it is not showing, and marks startup finished so
            // that a balloon click can open the window.
            if (_notifyIcon == null)
            {
                Show();
                SetStartupFinished();
            }

            // Runs the caller's action, detaches itself from the icon that raised it so that it
            // fires once, and then opens the window.
            void BalloonTipClicked(object sender, EventArgs args)
            {
                onClick.Invoke();
                ((WinForms.NotifyIcon)sender).BalloonTipClicked -= BalloonTipClicked;
                ShowWindow();
            }

            _notifyIcon.BalloonTipClicked -= BalloonTipClicked;
            _notifyIcon.BalloonTipClicked += BalloonTipClicked;

            _notifyIcon.ShowBalloonTip(timeout, tipTitle, tipText, WinForms.ToolTipIcon.Warning);
        }
    }
}
