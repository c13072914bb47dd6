/*
 * Shows toast notifications with the ToastNotifications library, anchored to the top-right corner
 * of the main window. The constructor configures a single Notifier: toasts last five seconds, at
 * most five show at once, and they are not topmost. Each Show method queues its work through
 * UIDispatcherContext.BeginInvoke and drops the toast when the main window is missing or not
 * loaded. Success, information and warning toasts pause while the mouse is over them. Error toasts
 * cannot be closed by the user and stay paused after the mouse leaves. Clear removes toasts with a
 * given message, or all of them.
 */
using System;
using System.Windows;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.Common.Tools.Threading;
using ToastNotifications;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Lifetime.Clear;
using ToastNotifications.Messages;
using ToastNotifications.Messages.Error;
using ToastNotifications.Position;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Interactivity;

public class NotificationService : INotificationService
{
    private readonly Notifier _notifier;

    public NotificationService()
    {
        // The position is tied to whichever main window exists when the service is constructed, at
        // 30 and 70 pixel offsets from that corner.
        var notificationPosition =
            new WindowPositionProvider(Application.Current.MainWindow, Corner.TopRight, 30, 70);

        _notifier = new Notifier(config =>
        {
            config.PositionProvider = notificationPosition;

            // For example, a sixth toast arriving while five are visible pushes out the oldest
            // one, and each toast expires after five seconds.
            config.LifetimeSupervisor = new TimeAndCountBasedLifetimeSupervisor(TimeSpan.FromSeconds(5),
                MaximumNotificationCount.FromCount(5));

            config.Dispatcher = Application.Current.Dispatcher;

            config.DisplayOptions.TopMost = false;
        });
    }

    public void ShowSuccess(string message)
    {
        // The overloads without an action pass an empty one, so every toast has a click action.
        ShowSuccess(message, () => { });
    }

    public void ShowSuccess(string message, Action onClick)
    {
        UIDispatcherContext.BeginInvoke(() =>
        {
            // This pattern matches both a null main window and one not yet loaded, and such toasts
            // are discarded rather than queued.
            if (Application.Current.MainWindow is not { IsLoaded: true })
            {
                return;
            }

            var options = GetDefaultMessageOptions();
            // The toast object passed to the click action is ignored, and only the caller's action
            // runs.
            options.NotificationClickAction = notificationBase => onClick();
            _notifier.ShowSuccess(message, options);
        });
    }

    public void ShowInformation(string message)
    {
        ShowInformation(message, () => { });
    }

    public void ShowInformation(string message, Action onClick)
    {
        UIDispatcherContext.BeginInvoke(() =>
        {
            if (Application.Current.MainWindow is not { IsLoaded: true })
            {
                return;
            }

            var options = GetDefaultMessageOptions();
            options.NotificationClickAction = notificationBase => onClick();
            _notifier.ShowInformation(message, options);
        });
    }

    public void ShowWarning(string message)
    {
        ShowWarning(message, () => { });
    }

    public void ShowWarning(string message, Action onClick)
    {
        UIDispatcherContext.BeginInvoke(() =>
        {
            if (Application.Current.MainWindow is not { IsLoaded: true })
            {
                return;
            }

            var options = GetDefaultMessageOptions();
            options.NotificationClickAction = notificationBase => onClick();
            _notifier.ShowWarning(message, options);
        });
    }

    public void ShowError(string message)
    {
        ShowError(message, () => { });
    }
    public void ShowError(string message, Action onNotificationClick)
    {
        UIDispatcherContext.BeginInvoke(() =>
        {
            if (Application.Current.MainWindow is not { IsLoaded: true })
            {
                return;
            }

            // Error options leave out FreezeOnMouseEnter and turn off unfreezing on mouse leave,
            // so they differ from the default options.
            var options = new MessageOptions
            {
                UnfreezeOnMouseLeave = false,
                NotificationClickAction = notificationBase => onNotificationClick()
            };

            _notifier.Notify<ErrorMessage>(() =>
            {
                var errorMessage = new ErrorMessage(message, options);
                // CanClose false hides the toast's close button.
                errorMessage.CanClose = false;
                return errorMessage;
            });
        });
    }

    public void Clear(string message)
    {
        UIDispatcherContext.BeginInvoke(() =>
        {
            // Only toasts whose text equals this message are removed.
            _notifier.ClearMessages(new ClearByMessage(message));
        });
    }

    public void Clear()
    {
        UIDispatcherContext.BeginInvoke(() =>
        {
            _notifier.ClearMessages(new ClearAll());
        });
    }

    private MessageOptions GetDefaultMessageOptions()
    {
        // Hovering pauses a toast's lifetime and leaving resumes it, so a toast being read does
        // not expire.
        return new MessageOptions
        {
            FreezeOnMouseEnter = true,
            UnfreezeOnMouseLeave = true,
        };
    }
}
