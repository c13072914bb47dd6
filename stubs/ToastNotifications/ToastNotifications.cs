// Stand-in for ToastNotifications 2.5 with ToastNotifications.Messages (packages not served here): a
// notifier that shows each message as a small borderless window stacked at a corner of the main
// window, closes it after a time or when too many are open, and clears by message or all.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Lifetime.Clear;
using ToastNotifications.Position;

namespace ToastNotifications.Core
{
    public class DisplayOptions
    {
        public bool TopMost { get; set; } = true;

        public double Width { get; set; } = 250;
    }

    public class MessageOptions
    {
        public bool? FreezeOnMouseEnter { get; set; }

        public bool? UnfreezeOnMouseLeave { get; set; }

        public Action<NotificationBase> NotificationClickAction { get; set; }
    }

    public interface INotification
    {
        string Message { get; }

        bool CanClose { get; set; }
    }

    public abstract class NotificationBase : INotification
    {
        protected NotificationBase(string message, MessageOptions options)
        {
            Message = message;
            Options = options ?? new MessageOptions();
        }

        public string Message { get; }

        public MessageOptions Options { get; }

        public bool CanClose { get; set; } = true;

        internal abstract Brush Background { get; }
    }

    public class NotifierConfiguration
    {
        public IPositionProvider PositionProvider { get; set; }

        public INotificationsLifetimeSupervisor LifetimeSupervisor { get; set; }

        public Dispatcher Dispatcher { get; set; }

        public DisplayOptions DisplayOptions { get; } = new DisplayOptions();
    }
}

namespace ToastNotifications.Position
{
    public enum Corner
    {
        TopRight,
        TopLeft,
        BottomRight,
        BottomLeft
    }

    public interface IPositionProvider
    {
        /// <summary>
        /// Screen position of the notification at the given stack index.
        /// </summary>
        Point GetPosition(double width, double height, int index);

        Window ParentWindow { get; }
    }

    public class WindowPositionProvider : IPositionProvider
    {
        private readonly Corner _corner;
        private readonly double _offsetX;
        private readonly double _offsetY;

        public WindowPositionProvider(Window parentWindow, Corner corner, double offsetX, double offsetY)
        {
            ParentWindow = parentWindow;
            _corner = corner;
            _offsetX = offsetX;
            _offsetY = offsetY;
        }

        public Window ParentWindow { get; }

        public Point GetPosition(double width, double height, int index)
        {
            var left = ParentWindow?.Left ?? 0;
            var top = ParentWindow?.Top ?? 0;
            var windowWidth = ParentWindow?.ActualWidth ?? SystemParameters.WorkArea.Width;
            var windowHeight = ParentWindow?.ActualHeight ?? SystemParameters.WorkArea.Height;
            var stackOffset = index * (height + 5);

            switch (_corner)
            {
                case Corner.TopLeft:
                    return new Point(left + _offsetX, top + _offsetY + stackOffset);
                case Corner.BottomRight:
                    return new Point(left + windowWidth - width - _offsetX, top + windowHeight - height - _offsetY - stackOffset);
                case Corner.BottomLeft:
                    return new Point(left + _offsetX, top + windowHeight - height - _offsetY - stackOffset);
                default:
                    return new Point(left + windowWidth - width - _offsetX, top + _offsetY + stackOffset);
            }
        }
    }
}

namespace ToastNotifications.Lifetime
{
    public interface INotificationsLifetimeSupervisor
    {
        /// <summary>
        /// Time after which a notification closes by itself.
        /// </summary>
        TimeSpan NotificationLifetime { get; }

        int MaximumNotificationCount { get; }
    }

    public class MaximumNotificationCount
    {
        private MaximumNotificationCount(int count)
        {
            Count = count;
        }

        public int Count { get; }

        public static MaximumNotificationCount FromCount(int count) => new MaximumNotificationCount(count);

        public static MaximumNotificationCount UnlimitedNotifications() => new MaximumNotificationCount(int.MaxValue);
    }

    public class TimeAndCountBasedLifetimeSupervisor : INotificationsLifetimeSupervisor
    {
        public TimeAndCountBasedLifetimeSupervisor(TimeSpan notificationLifetime, MaximumNotificationCount maximumNotificationCount)
        {
            NotificationLifetime = notificationLifetime;
            MaximumNotificationCount = maximumNotificationCount.Count;
        }

        public TimeSpan NotificationLifetime { get; }

        public int MaximumNotificationCount { get; }
    }
}

namespace ToastNotifications.Lifetime.Clear
{
    public interface IClearStrategy
    {
        IEnumerable<INotification> GetNotificationsToRemove(IEnumerable<INotification> notifications);
    }

    public class ClearAll : IClearStrategy
    {
        public IEnumerable<INotification> GetNotificationsToRemove(IEnumerable<INotification> notifications) => notifications;
    }

    public class ClearByMessage : IClearStrategy
    {
        private readonly string _message;

        public ClearByMessage(string message)
        {
            _message = message;
        }

        public IEnumerable<INotification> GetNotificationsToRemove(IEnumerable<INotification> notifications) =>
            notifications.Where(n => n.Message == _message);
    }
}

namespace ToastNotifications.Messages
{
    public class SuccessMessage : NotificationBase
    {
        public SuccessMessage(string message, MessageOptions options) : base(message, options)
        {
        }

        internal override Brush Background => Brushes.SeaGreen;
    }

    public class InformationMessage : NotificationBase
    {
        public InformationMessage(string message, MessageOptions options) : base(message, options)
        {
        }

        internal override Brush Background => Brushes.SteelBlue;
    }

    public class WarningMessage : NotificationBase
    {
        public WarningMessage(string message, MessageOptions options) : base(message, options)
        {
        }

        internal override Brush Background => Brushes.DarkOrange;
    }

    public static class NotifierExtensions
    {
        public static void ShowSuccess(this Notifier notifier, string message, MessageOptions options) =>
            notifier.Notify<SuccessMessage>(() => new SuccessMessage(message, options));

        public static void ShowInformation(this Notifier notifier, string message, MessageOptions options) =>
            notifier.Notify<InformationMessage>(() => new InformationMessage(message, options));

        public static void ShowWarning(this Notifier notifier, string message, MessageOptions options) =>
            notifier.Notify<WarningMessage>(() => new WarningMessage(message, options));
    }
}

namespace ToastNotifications.Messages.Error
{
    public class ErrorMessage : NotificationBase
    {
        public ErrorMessage(string message, MessageOptions options) : base(message, options)
        {
        }

        internal override Brush Background => Brushes.Firebrick;
    }
}

namespace ToastNotifications
{
    public class Notifier : IDisposable
    {
        private readonly NotifierConfiguration _configuration = new NotifierConfiguration();
        private readonly List<KeyValuePair<INotification, Window>> _shown = new List<KeyValuePair<INotification, Window>>();

        public Notifier(Action<NotifierConfiguration> configureAction)
        {
            configureAction(_configuration);
        }

        private Dispatcher Dispatcher => _configuration.Dispatcher ?? Application.Current.Dispatcher;

        /// <summary>
        /// Shows the notification; the oldest ones close when the maximum count is exceeded, and
        /// each closes after the lifetime unless the mouse is over it and it freezes on enter.
        /// </summary>
        public void Notify<T>(Func<INotification> createNotification)
        {
            Dispatcher.Invoke(() =>
            {
                var notification = createNotification();
                var notificationBase = notification as NotificationBase;
                var window = CreateWindow(notification);
                _shown.Add(new KeyValuePair<INotification, Window>(notification, window));

                var supervisor = _configuration.LifetimeSupervisor;
                while (supervisor != null && _shown.Count > supervisor.MaximumNotificationCount)
                    Close(_shown[0].Key);

                if (supervisor != null && notification.CanClose)
                {
                    var timer = new DispatcherTimer(supervisor.NotificationLifetime, DispatcherPriority.Normal, (s, e) =>
                    {
                        ((DispatcherTimer)s).Stop();
                        Close(notification);
                    }, Dispatcher);

                    if (notificationBase?.Options.FreezeOnMouseEnter == true)
                        window.MouseEnter += (_, __) => timer.Stop();
                    if (notificationBase?.Options.UnfreezeOnMouseLeave == true)
                        window.MouseLeave += (_, __) => timer.Start();
                    timer.Start();
                }

                window.Show();
                Reposition();
            });
        }

        public void ClearMessages(IClearStrategy clearStrategy)
        {
            Dispatcher.Invoke(() =>
            {
                foreach (var notification in clearStrategy.GetNotificationsToRemove(_shown.Select(p => p.Key)).ToList())
                    Close(notification);
            });
        }

        public void Dispose()
        {
            ClearMessages(new ClearAll());
        }

        private Window CreateWindow(INotification notification)
        {
            var notificationBase = notification as NotificationBase;
            var text = new TextBlock
            {
                Text = notification.Message,
                Foreground = Brushes.White,
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(12)
            };
            // Each message gets its own top-level window here, unlike the ToastNotifications
            // library, which shows all messages as a list inside one notifications window.
            var window = new Window
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                ShowActivated = false,
                SizeToContent = SizeToContent.Height,
                Width = _configuration.DisplayOptions.Width,
                Topmost = _configuration.DisplayOptions.TopMost,
                Owner = _configuration.PositionProvider?.ParentWindow,
                Background = notificationBase?.Background ?? Brushes.DimGray,
                Content = text
            };

            window.MouseLeftButtonUp += (_, __) =>
            {
                notificationBase?.Options.NotificationClickAction?.Invoke(notificationBase);
                if (notification.CanClose)
                    Close(notification);
            };

            return window;
        }

        private void Close(INotification notification)
        {
            var entry = _shown.FirstOrDefault(p => p.Key == notification);
            if (entry.Key == null)
                return;

            _shown.Remove(entry);
            entry.Value.Close();
            Reposition();
        }

        private void Reposition()
        {
            if (_configuration.PositionProvider == null)
                return;

            for (var i = 0; i < _shown.Count; i++)
            {
                var window = _shown[i].Value;
                var position = _configuration.PositionProvider.GetPosition(window.ActualWidth, window.ActualHeight, i);
                window.Left = position.X;
                window.Top = position.Y;
            }
        }
    }
}
