namespace Evvovik.Acquisition.Common.Utils.Ui
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Linq.Expressions;
    using Weak;

    /// <summary>
    /// Class implements <see cref="INotifyPropertyChanged"/> interface
    /// </summary>
    // ReSharper disable InconsistentNaming
    public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
        // ReSharper restore InconsistentNaming
    {
        /// <summary>
        /// The _property changed multicast delegate
        /// </summary>
        PropertyChangedMulticastDelegate _propertyChangedMulticastDelegate = PropertyChangedMulticastDelegate.Empty;

        /// <summary>
        /// Occurs when [property changed].
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Handlers are held weakly, so a subscriber that is only reachable through this event
            // can be collected without unsubscribing.
            add
            {
                // The returned head is discarded. Adding works only because the head always exists
                // (Empty) and new nodes are linked in after it. A handler with the same target and
                // method is added only once.
                WeakMulticastDelegateOfType<PropertyChangedMulticastDelegate>.CombineUnique(_propertyChangedMulticastDelegate, value);
            }
            remove
            {
                // The returned head is discarded. The head is the Empty placeholder, so a real
                // handler is never the head, and removal works on the nodes after it.
                WeakMulticastDelegateOfType<PropertyChangedMulticastDelegate>.Remove(_propertyChangedMulticastDelegate, value);
            }
        }

        /// <summary>
        /// Raises the property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        [DebuggerNonUserCode]
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Handlers run in list order. An exception from one handler stops the rest and
            // propagates to the caller.
            _propertyChangedMulticastDelegate.InvokeSafe(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises the property changed.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="propertyExpression">The property expression.</param>
        [DebuggerNonUserCode]
        protected virtual void RaisePropertyChanged<TProperty>(Expression<Func<TProperty>> propertyExpression)
        {
            // The expression must be a plain member access such as () => Name. Any other
            // expression throws.
            _propertyChangedMulticastDelegate.RaisePropertyChanged(propertyExpression, this);
        }

        /// <summary>
        /// Compares the set raise property.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="backingField">The backing field.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="propertyExpression">The property expression.</param>
        /// <remarks>just sets and raises the <see cref="INotifyPropertyChanged.PropertyChanged"/> event if the new value is different from the old value</remarks>
        [DebuggerNonUserCode]
        protected void CompareSetRaiseProperty<TProperty>(ref TProperty backingField, 
                                                          TProperty newValue, 
                                                          Expression<Func<TProperty>> propertyExpression)
        {
            // Nothing is assigned or raised when the new value equals the current one.
            _propertyChangedMulticastDelegate.CompareSetRaiseProperty(ref backingField, newValue, propertyExpression, this);
        }

        /// <summary>
        /// Compares the set raise property.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="backingField">The backing field.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="beforeValueAssignment">The before value assignment.</param>
        /// <param name="propertyExpression">The property expression.</param>
        /// <remarks>just sets and raises the <see cref="INotifyPropertyChanged.PropertyChanged"/> event if the new value is different from the old value</remarks>
        [DebuggerNonUserCode]
        protected void CompareSetRaiseProperty<TProperty>(ref TProperty backingField, 
                                                          TProperty newValue, 
                                                          Action beforeValueAssignment, 
                                                          Expression<Func<TProperty>> propertyExpression)
        {
            _propertyChangedMulticastDelegate.CompareSetRaiseProperty(ref backingField, newValue, beforeValueAssignment, propertyExpression, this);
        }

        /// <summary>
        /// Compares the set raise property.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="backingField">The backing field.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="beforeValueAssignment">The before value asignment.</param>
        /// <param name="beforeRaisePropertyChanged">The before raise property changed.</param>
        /// <param name="propertyExpression">The property expression.</param>
        /// <remarks>just sets and raises the <see cref="INotifyPropertyChanged.PropertyChanged"/> event if the new value is different from the old value</remarks>
        [DebuggerNonUserCode]
        protected void CompareSetRaiseProperty<TProperty>(ref TProperty backingField, 
                                                          TProperty newValue, 
                                                          Action beforeValueAssignment, 
                                                          Action beforeRaisePropertyChanged, 
                                                          Expression<Func<TProperty>> propertyExpression)
        {
            _propertyChangedMulticastDelegate.CompareSetRaiseProperty(ref backingField, 
                                                                      newValue, 
                                                                      beforeValueAssignment, 
                                                                      beforeRaisePropertyChanged, 
                                                                      propertyExpression, 
                                                                      this);
        }

        /// <summary>
        /// Compares the set raise property.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="backingField">The backing field.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="beforeValueAsignment">The before value asignment.</param>
        /// <param name="beforeRaisePropertyChanged">The before raise property changed.</param>
        /// <param name="propertyExpression">The property expression.</param>
        /// <param name="afterRaisePropertyChanged">The after raise property changed.</param>
        /// <param name="target">The target.</param>
        /// <remarks>just sets and raises the <see cref="INotifyPropertyChanged.PropertyChanged"/> event if the new value is different from the old value</remarks>
        [DebuggerNonUserCode]
        protected void CompareSetRaiseProperty<TProperty>(ref TProperty backingField, 
                                                          TProperty newValue, 
                                                          Action beforeValueAsignment, 
                                                          Action beforeRaisePropertyChanged, 
                                                          Expression<Func<TProperty>> propertyExpression, 
                                                          Action afterRaisePropertyChanged, 
                                                          object target)
        {
            // The target argument is not passed on. The sender of the event is always this
            // instance.
            _propertyChangedMulticastDelegate.CompareSetRaiseProperty(ref backingField, 
                                                                      newValue, 
                                                                      beforeValueAsignment, 
                                                                      beforeRaisePropertyChanged, 
                                                                      propertyExpression, 
                                                                      afterRaisePropertyChanged, 
                                                                      this);
        }

        /// <summary>
        /// Verifies the name of the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        [DebuggerStepThrough]
        [Conditional("DEBUG")]
        void VerifyPropertyName(string propertyName)
        {
            // This method is compiled only in DEBUG builds, and calls to it are removed otherwise.
            // Null or empty names mean all properties changed and are not checked.
            if (string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            var type = GetType(); 
            // Only public properties are found by GetProperty(string).
            if (type.GetProperty(propertyName) == null)
            {
                string.Format("'{0}' is not a public property of '{1}'. Typing error?", propertyName, type.FullName);
            }
        }
    }
}
