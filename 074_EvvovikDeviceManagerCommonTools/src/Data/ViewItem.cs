using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Common.Tools.Data
{
    /// <summary>
    /// A value with the text a list shows for it.
    /// </summary>
    public class ViewItem<T> : BindableBase
    {
        public ViewItem(T value, string display)
        {
            Value = value;
            Display = display;
        }

        public T Value { get; }

        public string Display { get; }

        public override string ToString() => Display;
    }
}
