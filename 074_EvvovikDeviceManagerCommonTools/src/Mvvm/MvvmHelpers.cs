using System.Windows;

namespace Evvovik.DeviceManager.Common.Tools.Mvvm
{
    public static class MvvmHelpers
    {
        /// <summary>
        /// Returns the view itself when it implements T, else its DataContext when that implements
        /// T, else null.
        /// </summary>
        public static T GetImplementerFromViewOrViewModel<T>(this object view) where T : class
        {
            if (view is T implementer)
                return implementer;

            return (view as FrameworkElement)?.DataContext as T;
        }
    }
}
