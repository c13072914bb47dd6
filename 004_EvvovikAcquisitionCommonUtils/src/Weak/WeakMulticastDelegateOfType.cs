namespace Evvovik.Acquisition.Common.Utils.Weak
{
    using System;
    using System.Reflection;

    /// <summary>
    /// a chained list of WeakMulticastDelegates
    /// </summary>
    /// <typeparam name="TDelegate">a specific type of WeakMulticastDelegateOfType</typeparam>
    public abstract class WeakMulticastDelegateOfType<TDelegate> where TDelegate : WeakMulticastDelegateOfType<TDelegate>
    {
        #region Fields

        /// <summary>
        /// <para>a weak reference to the receiver</para>
        /// <para><see cref="WeakReference.IsAlive"/> will be false when the receiver is gone.</para>
        /// </summary>
        readonly WeakReference _weakRef;

        /// <summary>
        /// the <see cref="MethodInfo"/> of the 'real' delegate
        /// </summary>
        readonly MethodInfo _methodInfo;

        /// <summary>
        /// the next weak delegate in the chained list
        /// </summary>
        TDelegate _previous;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WeakMulticastDelegateOfType&lt;TDelegate&gt;"/> class.
        /// </summary>
        /// <param name="realDelegate">The real delegate to call.</param>
        protected WeakMulticastDelegateOfType(Delegate realDelegate)
        {
            // Only the target is held weakly, along with the method. The delegate object itself is
            // not kept, so a closure referenced only by this list can be collected and its handler
            // silently dropped.
            _weakRef = new WeakReference(realDelegate.Target);
            _methodInfo = realDelegate.Method;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds after the head and returns the head. A null list creates a new one, and a null
        /// delegate leaves the list unchanged.
        /// </summary>
        public static TDelegate Combine(TDelegate weakDelegate, Delegate realDelegate)
        {
            TDelegate result;

            if (realDelegate == null)
            {
                result = weakDelegate;
            }
            else
            {
                result = weakDelegate == null ? Create(realDelegate) : weakDelegate.Combine(realDelegate);
            }

            return result;
        }

        /// <summary>
        /// Combines the unique.
        /// </summary>
        /// <param name="weakDelegate">The weak delegate.</param>
        /// <param name="realDelegate">The real delegate.</param>
        /// <returns>TDelegate instance</returns>
        public static TDelegate CombineUnique(TDelegate weakDelegate, Delegate realDelegate)
        {
            TDelegate result;

            if (realDelegate == null)
            {
                result = weakDelegate;
            }
            else
            {
                // Adds a delegate only if no live node already has the same target and method.
                result = weakDelegate == null ? Create(realDelegate) : weakDelegate.CombineUnique(realDelegate);
            }

            return result;
        }

        public static TDelegate Remove(TDelegate weakDelegate, Delegate realDelegate)
        {
            TDelegate result;

            // With a null list or a null delegate, nothing changes.
            if (realDelegate == null || weakDelegate == null)
            {
                result = weakDelegate;
            }
            else
            {
                result = weakDelegate.Remove(realDelegate);
            }

            return result;
        }

        /// <summary>
        /// invokes all <see cref="Delegate"/> objects in this invocation list 
        /// </summary>
        /// <param name="args">arguments to invoke</param>
        [System.Diagnostics.DebuggerNonUserCode]
        public void Invoke(params object[] args)
        {
            var weakDelegate = (TDelegate)this;
            var prev = default(TDelegate);
            // The list is walked from the head through _previous, so handlers run in the order
            // they sit after the head.
            for (; weakDelegate != null; weakDelegate = weakDelegate._previous)
            {
                var target = weakDelegate._weakRef.Target;
                // Static methods have no target, so they are kept even though their weak reference
                // is always dead.
                if (target != null || weakDelegate._methodInfo.IsStatic)
                {
                    weakDelegate._methodInfo.Invoke(target, args);
                    prev = weakDelegate;
                }
                else if (prev != null)
                {
                    // Dead nodes are unlinked while walking. A dead head cannot be unlinked
                    // because it has no predecessor.
                    prev._previous = weakDelegate._previous;
                }
            }
        }

        /// <summary>
        /// will invoke all delegates in the list until an exception occurs
        /// </summary>
        /// <param name="args">arguments to invoke</param>
        [System.Diagnostics.DebuggerNonUserCode]
        public void InvokeSafe(params object[] args)
        {
            var weakDelegate = (TDelegate)this;
            var prev = default(TDelegate);
            for (; weakDelegate != null; weakDelegate = weakDelegate._previous)
            {
                var target = weakDelegate._weakRef.Target;
                if (target != null || weakDelegate._methodInfo.IsStatic)
                {
                    weakDelegate._methodInfo.Invoke(target, args);
                    prev = weakDelegate;
                }
                else if (prev != null)
                {
                    prev._previous = weakDelegate._previous;
                }
            }
        }

        #endregion

        #region Non-Public Methods

        static TDelegate Create(Delegate realDelegate)
        {
            // Each TDelegate needs a constructor taking a single Delegate, public or not. Without
            // one, constructorInfo is null and the invoke throws.
            var constructorInfo = typeof(TDelegate).GetConstructor(
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, 
                null, 
                                       new[] { typeof(Delegate) }, 
                null);
            return (TDelegate)constructorInfo.Invoke(new object[] { realDelegate });
        }

        TDelegate Combine(Delegate realDelegate)
        {
            var result = Create(realDelegate);
            // The new node goes right after this one, so the head stays the same and later
            // additions run before earlier ones.
            result._previous = _previous;
            _previous = result;

            return (TDelegate)this;
        }

        TDelegate CombineUnique(Delegate realDelegate)
        {
            // search the existing list for a delegate with the same Target and same MethodInfo
            // we can quite easily miss a double entry in the chain - because the weak reference
            // might have become invalid during invokation.

            var target = _weakRef.Target;
            
            // The head is only compared when its target is alive. A static head is never treated
            // as a duplicate here.
            var found = target != null 
                        && target == realDelegate.Target 
                        && _methodInfo == realDelegate.Method;

            if (!found && _previous != null)
            {
                var weakDelegate = _previous;
                while (!found && weakDelegate != null)
                {
                    var weakDelegateTarget = weakDelegate._weakRef.Target;

                    // Later nodes also match static methods, where both targets are null.
                    found = (weakDelegateTarget != null || weakDelegate._methodInfo.IsStatic)
                            && weakDelegateTarget == realDelegate.Target
                            && weakDelegate._methodInfo == realDelegate.Method;
                    if (!found)
                    {
                        weakDelegate = weakDelegate._previous;
                    }
                }
            }

            return (TDelegate)(found ? this : Combine(realDelegate));
        }

        TDelegate Remove(Delegate realDelegate)
        {
            // remove the first found and exactly matching delegate
            TDelegate result;

            var currTarget = _weakRef.Target;
            if ((currTarget != null || _methodInfo.IsStatic)
                && currTarget == realDelegate.Target
                && _methodInfo == realDelegate.Method)
            {
                // When the head matches, the next node becomes the new head. Callers that ignore
                // the return value would keep the removed head.
                result = _previous;
            }
            else
            {
                var weakDelegate = _previous;
                var prevWeakDelegate = (TDelegate)this;
                while (weakDelegate != null)
                {
                    var target = weakDelegate._weakRef.Target;

                    if ((target != null || weakDelegate._methodInfo.IsStatic)
                        && target == realDelegate.Target
                        && weakDelegate._methodInfo == realDelegate.Method)
                    {
                        // The removed node keeps its link, so a walk still in progress over it
                        // continues to the remaining nodes.
                        prevWeakDelegate._previous = weakDelegate._previous;
                        break;
                    }
                    
                    prevWeakDelegate = weakDelegate;
                    weakDelegate = weakDelegate._previous;
                }

                result = (TDelegate)this;
            }

            return result;
        }

        #endregion
    }
}
