using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Evvovik.DeviceManager.Common.Tools.Mvvm
{
    /// <summary>
    /// View model base that validates each property against its data annotations whenever
    /// SetProperty stores a new value, and reports the errors through INotifyDataErrorInfo.
    /// </summary>
    public abstract class ValidatableBase : BindableBase, INotifyDataErrorInfo
    {
        /// <summary>
        /// Holds only properties that currently have errors; a stored list is never empty, which
        /// HasErrors relies on.
        /// </summary>
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors => _errors.Count > 0;

        /// <summary>
        /// Returns null when the property has no errors.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            // A null name returns null: errors are only ever kept per property.
            if (propertyName != null && _errors.TryGetValue(propertyName, out var errors))
                return errors;

            return null;
        }

        protected override bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            var changed = base.SetProperty(ref storage, value, propertyName);
            // Validation runs only when the value really changed, so setting an equal value keeps
            // the existing errors.
            if (changed)
                ValidateProperty(value, propertyName);

            return changed;
        }

        protected void ValidateProperty(object value, [CallerMemberName] string propertyName = null)
        {
            var results = new List<ValidationResult>();
            var context = new ValidationContext(this) { MemberName = propertyName };
            Validator.TryValidateProperty(value, context, results);

            if (results.Count == 0)
            {
                // ErrorsChanged is raised only if the property had errors, so repeated valid
                // values stay silent.
                if (_errors.Remove(propertyName))
                    OnErrorsChanged(propertyName);
                return;
            }

            _errors[propertyName] = results.Select(r => r.ErrorMessage).ToList();
            OnErrorsChanged(propertyName);
        }

        protected void OnErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
            // HasErrors is computed, so bindings learn of changes only through this notification.
            RaisePropertyChanged(nameof(HasErrors));
        }
    }
}
