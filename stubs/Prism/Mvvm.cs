// Stand-in for Prism 7 (Prism.Core/Prism.Wpf, package not served here): BindableBase and MvvmHelpers.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            PropertyChanged?.Invoke(this, args);
        }
    }
}

namespace Prism.Common
{
    public static class MvvmHelpers
    {
        /// <summary>
        /// The view itself when it implements T, else its DataContext when that does, else null.
        /// </summary>
        public static T GetImplementerFromViewOrViewModel<T>(object view) where T : class
        {
            if (view is T implementer)
                return implementer;

            return (view as FrameworkElement)?.DataContext as T;
        }
    }
}
