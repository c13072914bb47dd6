using System;
using System.Linq.Expressions;
using System.Windows;

namespace VelnoLin.Fundamentals.UI.Controls.Common
{
    /// <summary>
    /// Registers a dependency property named after the CLR property the expression selects.
    /// </summary>
    public static class DependencyPropertyUtil
    {
        public static DependencyProperty Register<T, TOwner>(Expression<Func<TOwner, T>> property, T defaultValue)
        {
            string name = ((MemberExpression)property.Body).Member.Name;

            return DependencyProperty.Register(name, typeof(T), typeof(TOwner), new PropertyMetadata(defaultValue));
        }
    }
}
