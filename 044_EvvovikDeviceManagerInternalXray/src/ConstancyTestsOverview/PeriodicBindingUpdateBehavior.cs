/*
 * Attached behavior that re-evaluates one binding of its associated object on a timer. A WeakTimer
 * ticks on a thread-pool thread. Each tick queues work through UIDispatcherContext.BeginInvoke,
 * and that work pushes the binding toward the target or the source depending on Mode. Property
 * must be set before attaching. Detaching disposes the timer.
 */
using Evvovik.DeviceManager.Common.Tools.Threading;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interactivity;

namespace Evvovik.DeviceManager.Internal.XrayModule.ConstancyTestsOverview
{
    /// <summary>
    /// This is a workaround for a short coming in WPF that are updating lazily
    /// bound elements ourselfs after data have been changed.
    /// </summary>
    public class PeriodicBindingUpdateBehavior : Behavior<DependencyObject>
    {
        private WeakTimer _timer;
        /// <summary>
        /// WeakTimer holds the delegate only weakly. This field is the strong reference that keeps
        /// ticks alive while the behavior is attached, and clearing it on detach lets the timer
        /// stop itself.
        /// </summary>
        private TimerCallback _timerCallback;

        public TimeSpan Interval { get; set; }
        public DependencyProperty Property { get; set; }
        public PeriodicBindingUpdateMode Mode { get; set; }

        protected override void OnAttached()
        {
            if (Property == null)
            {
                throw new ArgumentNullException(nameof(Property));
            }

            _timerCallback = s =>
            {
                try
                {
                    // Mode values other than these two make a tick do nothing.
                    switch (Mode)
                    {
                        case PeriodicBindingUpdateMode.UpdateTarget:
                            UpdateTarget();
                            break;
                        case PeriodicBindingUpdateMode.UpdateSource:
                            UpdateSource();
                            break;
                    }
                }
                catch (TaskCanceledException)
                {
                    // nothing do to here...
                }
            };

            // Interval is both due time and period. With the default TimeSpan.Zero,
            // System.Threading.Timer fires once right away and never repeats.
            _timer = new WeakTimer(_timerCallback, null, Interval, Interval);

            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            _timer.Dispose();
            _timerCallback = null;
            base.OnDetaching();
        }

        private void UpdateSource()
        {
            UIDispatcherContext.BeginInvoke(() =>
            {
                // Returns null when Property has no binding on the object, and the
                // null-conditional call then does nothing.
                var expression = BindingOperations.GetBindingExpression(AssociatedObject, Property);
                expression?.UpdateSource();
            });
        }

        private void UpdateTarget()
        {
            UIDispatcherContext.BeginInvoke(() =>
            {
                var expression = BindingOperations.GetBindingExpression(AssociatedObject, Property);
                expression?.UpdateTarget();
            });
        }
    }
}
