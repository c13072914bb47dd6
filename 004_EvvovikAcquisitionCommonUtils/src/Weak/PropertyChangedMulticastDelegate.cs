namespace Evvovik.Acquisition.Common.Utils.Weak
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq.Expressions;
    using Evvovik.Acquisition.Common.Defines.Exceptions;

    /// <summary>
    /// Class implements Tuple of target and method <see cref="WeakMulticastDelegateOfType{TDelegate}"/>
    /// </summary>
    public class PropertyChangedMulticastDelegate : WeakMulticastDelegateOfType<PropertyChangedMulticastDelegate>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyChangedMulticastDelegate"/> class.
        /// </summary>
        /// <param name="realDelegate">The real delegate to call.</param>
        public PropertyChangedMulticastDelegate(Delegate realDelegate) : base(realDelegate)
        {
        }

        /// <summary>
        /// Gets the empty.
        /// </summary>
        /// <value>
        /// The empty.
        /// </value>
        public static PropertyChangedMulticastDelegate Empty
        {
            get
            {
                // Each call builds a new list whose head is a static no-op. Owners therefore
                // always hold a non-null head, and real handlers are chained behind it.
                return CombineUnique(null, new Action<object, PropertyChangedEventArgs>((s, e) => { }));
            }
        }

        /// <summary>
        /// compares the old value with the new value, and raises the PropertyChanged event if necessary
        /// </summary>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="backingField">The backing field.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="propertyExpression">The property expression.</param>
        /// <param name="target">The target.</param>
        [DebuggerNonUserCode]
        public void CompareSetRaiseProperty<TProperty>(ref TProperty backingField, 
                                                       TProperty newValue, 
                                                       Expression<Func<TProperty>> propertyExpression, 
                                                       object target)
        {
            CompareSetRaiseProperty(ref backingField, newValue, null, null, propertyExpression, target);
        }

        /// <summary>
        /// Compares the set raise property.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="backingField">The backing field.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="beforeRaisePropertyChanged">The before raise property changed.</param>
        /// <param name="propertyExpression">The property expression.</param>
        /// <param name="target">The target.</param>
        [DebuggerNonUserCode]
        public void CompareSetRaiseProperty<TProperty>(ref TProperty backingField, 
                                                       TProperty newValue, 
                                                       Action beforeRaisePropertyChanged, 
                                                       Expression<Func<TProperty>> propertyExpression, 
                                                       object target)
        {
            CompareSetRaiseProperty(
                ref backingField, newValue, null, beforeRaisePropertyChanged, propertyExpression, target);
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
        /// <param name="target">The target.</param>
        [DebuggerNonUserCode]
        public void CompareSetRaiseProperty<TProperty>(ref TProperty backingField, 
                                                       TProperty newValue, 
                                                       Action beforeValueAsignment, 
                                                       Action beforeRaisePropertyChanged, 
                                                       Expression<Func<TProperty>> propertyExpression, 
                                                       object target)
        {
            // Object.Equals is used, so reference types without an Equals override compare by
            // reference. Equal values skip the callbacks and the event.
            if (!Equals(newValue, backingField))
            {
                if (beforeValueAsignment != null)
                {
                    // Runs while the field still holds the old value.
                    beforeValueAsignment();
                }
                
                backingField = newValue;

                if (beforeRaisePropertyChanged != null)
                {
                    // Runs after the field has the new value but before listeners are told.
                    beforeRaisePropertyChanged();
                }

                RaisePropertyChanged(propertyExpression, target);
            }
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
        [DebuggerNonUserCode]
        public void CompareSetRaiseProperty<TProperty>(ref TProperty backingField, 
                                                       TProperty newValue, 
                                                       Action beforeValueAsignment, 
                                                       Action beforeRaisePropertyChanged, 
                                                       Expression<Func<TProperty>> propertyExpression, 
                                                       Action afterRaisePropertyChanged, 
                                                       object target)
        {
            if (!Equals(newValue, backingField))
            {
                if (beforeValueAsignment != null)
                {
                    beforeValueAsignment();
                }

                backingField = newValue;
                
                if (beforeRaisePropertyChanged != null)
                {
                    beforeRaisePropertyChanged();
                }

                RaisePropertyChanged(propertyExpression, target);

                if (afterRaisePropertyChanged != null)
                {
                    // Runs only after every handler has returned. If a handler throws, this is
                    // skipped.
                    afterRaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Raises the property changed.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="propertyExpression">The property expression.</param>
        /// <param name="target">The target.</param>
        [DebuggerNonUserCode]
        public void RaisePropertyChanged<TProperty>(Expression<Func<TProperty>> propertyExpression, object target)
        {
            // ensure the member expression
            var memberExpression = propertyExpression.Body as MemberExpression;
            if (memberExpression == null)
            {
                // InvalidArgumentException is this suite's own type, not ArgumentException.
                throw new InvalidArgumentException("'propertyExpression' should be a member expression");
            }

            // create the event args
            var propertyChangedEventArgs = new PropertyChangedEventArgs(memberExpression.Member.Name);

            // raise the event
            InvokeSafe(target, propertyChangedEventArgs);
        }
    }
}
