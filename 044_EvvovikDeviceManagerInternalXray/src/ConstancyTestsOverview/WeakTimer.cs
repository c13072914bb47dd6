/*
 * Wraps System.Threading.Timer so that the timer calls this class's OnTimerCallback while the user
 * callback is held only through a WeakReference. On each tick the reference is resolved and the
 * state is forwarded. Once the delegate has been collected, the tick disposes the timer instead.
 * The constructor, Change and Dispose overloads forward directly to the same-shaped Timer members.
 * Callers must keep their own strong reference to the delegate for as long as ticks are wanted.
 */
using System;
using System.Threading;

namespace Evvovik.DeviceManager.Internal.XrayModule.ConstancyTestsOverview
{
    /// <summary>
    /// Timer that only holds a weak reference to its callback and stops itself
    /// once the callback has been collected.
    /// </summary>
    public class WeakTimer : IDisposable
    {
        private readonly Timer timer;
        private readonly WeakReference<TimerCallback> weakCallback;

        public WeakTimer(TimerCallback callback)
        {
            // This Timer constructor sets no due time, so nothing fires until Change is called.
            timer = new Timer(OnTimerCallback);
            weakCallback = new WeakReference<TimerCallback>(callback);
        }

        public WeakTimer(TimerCallback callback, object state, int dueTime, int period)
        {
            timer = new Timer(OnTimerCallback, state, dueTime, period);
            weakCallback = new WeakReference<TimerCallback>(callback);
        }

        public WeakTimer(TimerCallback callback, object state, TimeSpan dueTime, TimeSpan period)
        {
            timer = new Timer(OnTimerCallback, state, dueTime, period);
            weakCallback = new WeakReference<TimerCallback>(callback);
        }

        public WeakTimer(TimerCallback callback, object state, uint dueTime, uint period)
        {
            timer = new Timer(OnTimerCallback, state, dueTime, period);
            weakCallback = new WeakReference<TimerCallback>(callback);
        }

        public WeakTimer(TimerCallback callback, object state, long dueTime, long period)
        {
            timer = new Timer(OnTimerCallback, state, dueTime, period);
            weakCallback = new WeakReference<TimerCallback>(callback);
        }

        public void Dispose()
        {
            timer.Dispose();
        }

        private void OnTimerCallback(object state)
        {
            // Fails once nothing else references the delegate and it has been garbage collected.
            if (weakCallback.TryGetTarget(out var callback))
            {
                callback(state);
            }
            else
            {
                // The timer stops itself from inside its own callback, so no further ticks reach a
                // dead target.
                timer.Dispose();
            }
        }

        public bool Change(int dueTime, int period)
        {
            return timer.Change(dueTime, period);
        }

        public bool Change(TimeSpan dueTime, TimeSpan period)
        {
            return timer.Change(dueTime, period);
        }

        public bool Change(uint dueTime, uint period)
        {
            return timer.Change(dueTime, period);
        }

        public bool Change(long dueTime, long period)
        {
            return timer.Change(dueTime, period);
        }

        /// <summary>
        /// Forwards to Timer.Dispose(WaitHandle), which signals the handle after queued callbacks
        /// have finished.
        /// </summary>
        public bool Dispose(WaitHandle notifyObject)
        {
            return timer.Dispose(notifyObject);
        }
    }
}
