/*
 * Runs a WPF Dispatcher loop on one shared background STA thread kept in static state, so work can
 * be sent to that thread through BeginInvoke.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Threading
{
    static class BackgroundStaThread
    {
        private static Thread _thread;

        public static Dispatcher Dispatcher => Dispatcher.FromThread(_thread);

        /// <summary>
        /// With no thread, or before Run has created its dispatcher, the ?. gives null, which is
        /// not false, so BeginInvoke runs the action on the caller's thread.
        /// </summary>
        public static bool IsDispatchRequired => Dispatcher?.CheckAccess()==false;

        public static void Start()
        {
            _thread = new Thread(() => Dispatcher.Run());
            _thread.IsBackground = true;
            // The apartment state has to be set before Start.
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();
        }

        public static void Stop()
        {
            Dispatcher.InvokeShutdown();
            _thread = null;
        }

        public static async Task BeginInvoke(Action action)
        {
            if (IsDispatchRequired)
            {
                await Dispatcher.BeginInvoke(action);
                return;
            }
            action();
        }
    }
}
