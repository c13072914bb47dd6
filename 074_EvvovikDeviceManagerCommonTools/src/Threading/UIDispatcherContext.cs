using System;
using System.Windows;
using System.Windows.Threading;

namespace Evvovik.DeviceManager.Common.Tools.Threading
{
    /// <summary>
    /// Runs work on the UI thread of the application.
    /// </summary>
    public static class UIDispatcherContext
    {
        private static Dispatcher Dispatcher => Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;

        /// <summary>
        /// Runs the action at once when already on the UI thread, else waits until the UI thread
        /// has run it.
        /// </summary>
        public static void Invoke(Action action)
        {
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.Invoke(action);
        }

        /// <summary>
        /// Queues the action on the UI thread and returns without waiting.
        /// </summary>
        public static DispatcherOperation BeginInvoke(Action action)
        {
            return Dispatcher.BeginInvoke(action);
        }
    }
}
