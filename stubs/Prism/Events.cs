// Stand-in for Prism 7 Prism.Events (package not served here): PubSubEvent with thread options and
// weak or strong subscriber references.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    /// <summary>
    /// Prism's token is IDisposable and can be passed to Unsubscribe; this token has no members and
    /// there is no such overload, so unsubscribing here goes by delegate only.
    /// </summary>
    public sealed class SubscriptionToken
    {
    }

    public abstract class EventBase
    {
        /// <summary>
        /// Context used to deliver UIThread subscriptions.
        /// </summary>
        public SynchronizationContext SynchronizationContext { get; set; }

        protected internal sealed class Subscription
        {
            private readonly Delegate _strongReference;
            private readonly WeakReference _weakTarget;
            private readonly MethodInfo _method;
            private readonly Type _delegateType;

            public Subscription(Delegate action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
            {
                ThreadOption = threadOption;
                _delegateType = action.GetType();
                if (keepSubscriberReferenceAlive || action.Target == null)
                {
                    _strongReference = action;
                }
                else
                {
                    _weakTarget = new WeakReference(action.Target);
                    _method = action.Method;
                }
            }

            public SubscriptionToken Token { get; } = new SubscriptionToken();

            public ThreadOption ThreadOption { get; }

            /// <summary>
            /// Null once a weakly held subscriber has been collected.
            /// </summary>
            public Delegate GetAction()
            {
                if (_strongReference != null)
                    return _strongReference;

                var target = _weakTarget.Target;
                return target == null ? null : _method.CreateDelegate(_delegateType, target);
            }

            public bool Matches(Delegate action)
            {
                var own = GetAction();
                return own != null && own.Equals(action);
            }
        }

        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        protected SubscriptionToken InternalSubscribe(Delegate action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            if (threadOption == ThreadOption.UIThread && SynchronizationContext == null)
                throw new InvalidOperationException("To use the UIThread option for subscribing, the EventAggregator must be constructed on the UI thread.");

            var subscription = new Subscription(action, threadOption, keepSubscriberReferenceAlive);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }

            return subscription.Token;
        }

        protected void InternalUnsubscribe(Delegate action)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Matches(action));
            }
        }

        protected void InternalPublish(Action<Delegate> invoke)
        {
            List<Tuple<Delegate, ThreadOption>> targets;
            lock (_subscriptions)
            {
                targets = new List<Tuple<Delegate, ThreadOption>>();
                foreach (var subscription in _subscriptions.ToList())
                {
                    var action = subscription.GetAction();
                    if (action == null)
                        _subscriptions.Remove(subscription);
                    else
                        targets.Add(Tuple.Create(action, subscription.ThreadOption));
                }
            }

            foreach (var target in targets)
            {
                var action = target.Item1;
                switch (target.Item2)
                {
                    case ThreadOption.UIThread:
                        SynchronizationContext.Post(_ => invoke(action), null);
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(() => invoke(action));
                        break;
                    default:
                        invoke(action);
                        break;
                }
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption = ThreadOption.PublisherThread, bool keepSubscriberReferenceAlive = false)
            => InternalSubscribe(action, threadOption, keepSubscriberReferenceAlive);

        public void Unsubscribe(Action subscriber) => InternalUnsubscribe(subscriber);

        public void Publish() => InternalPublish(action => ((Action)action)());
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        /// <summary>
        /// Prism also has overloads taking a payload filter predicate; this stub has none.
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption = ThreadOption.PublisherThread, bool keepSubscriberReferenceAlive = false)
            => InternalSubscribe(action, threadOption, keepSubscriberReferenceAlive);

        public void Unsubscribe(Action<TPayload> subscriber) => InternalUnsubscribe(subscriber);

        public void Publish(TPayload payload) => InternalPublish(action => ((Action<TPayload>)action)(payload));
    }
}
