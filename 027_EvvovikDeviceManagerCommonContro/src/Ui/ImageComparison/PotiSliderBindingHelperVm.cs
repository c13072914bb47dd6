/*
 * Binding helper that holds one double value. Each real change raises ValueChanged first and then
 * PropertyChanged, so code can react to the value apart from UI bindings.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Evvovik.DeviceManager.Common.Controls.Ui.ImageComparison
{
    internal class PotiSliderBindingHelperVm : INotifyPropertyChanged
    {
        private double _value;

        public event PropertyChangedEventHandler PropertyChanged;

        public event ValueChangedEventHandler ValueChanged;

        public double Value
        {
            get => _value;
            set
            {
                // Assigning the current value raises neither event. The test is an exact
                // comparison, so NaN never equals itself, and assigning NaN again raises both
                // events each time.
                if (_value != value)
                {
                    _value = value;
                    OnValueChanged();
                    OnPropertyChanged();
                }
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnValueChanged()
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        ///     Occurs when the value of the property changes.
        /// </summary>
        public delegate void ValueChangedEventHandler(object sender, System.EventArgs e);
    }
}
