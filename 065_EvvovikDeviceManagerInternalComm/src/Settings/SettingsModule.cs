using System;
using System.Windows;

using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Settings
{
    /// <summary>
    /// Represents a unit of configurable device manager settings.
    /// </summary>
    public class SettingsModule : BindableBase, IEquatable<SettingsModule>
    {
        /// <summary>Initializes a new instance of the <see cref="SettingsModule"/> class.</summary>
        /// <param name="view">The <see cref="ISettingsView"/>.</param>
        public SettingsModule(ISettingsView view)
        {
            // The view may be null. GetView then returns null, but the members that read
            // SettingsView directly throw.
            SettingsView = view;
        }

        /// <summary>
        /// Gets the <see cref="ISettingsView"/> that represents this <see cref="SettingsModule"/>.
        /// </summary>
        /// <value>The <see cref="ISettingsView"/> that represents this <see cref="SettingsModule"/>.</value>
        public ISettingsView SettingsView { get; }

        /// <summary>
        /// Gets the order hint of the belonging <see cref="SettingsView"/>.
        /// </summary>
        public int OrderHint => SettingsView.OrderHint;

        /// <summary>
        /// Gets the navigation display name of the belonging <see cref="SettingsView"/>.
        /// </summary>
        public string NavigationDisplayName => SettingsView.NavigationDisplayName;

        /// <summary>
        /// Gets the header display name of the belonging <see cref="SettingsView"/>.
        /// </summary>
        public string HeaderDisplayName => SettingsView.HeaderDisplayName;

        /// <summary>
        /// Gets the <see cref="FrameworkElement"/> of the configuration module.
        /// </summary>
        /// <returns>The <see cref="FrameworkElement"/> of the <see cref="SettingsView"/>.</returns>
        public FrameworkElement GetView()
        {
            FrameworkElement result = null;
            if (SettingsView != null)
            {
                // The cast assumes every ISettingsView is a FrameworkElement. Any other
                // implementation throws InvalidCastException here.
                result = (FrameworkElement)SettingsView;
            }

            return result;
        }

        /// <summary>
        /// Gets the data context of the associated view.
        /// Normally, the data context is the <see cref="ISettingsViewModel"/> of the view.
        /// </summary>
        /// <returns>Returns the <see cref="ISettingsViewModel"/>.</returns>
        public ISettingsViewModel GetViewModel()
        {
            // A missing data context and a data context of the wrong type both raise
            // ArgumentException, each with its own message.
            var settingsView = GetView();
            if (settingsView.DataContext == null)
            {
                throw new ArgumentException("The view does not seem to have a data context assigned.");
            }

            if (settingsView.DataContext is ISettingsViewModel result)
            {
                return result;
            }

            throw new ArgumentException($"Only views that implement {typeof(ISettingsViewModel)} are supported.");
        }

        /// <summary>
        /// Get the type of the associated <see cref="ISettingsView"/>.
        /// </summary>
        /// <returns>the type of the associated <see cref="ISettingsView"/>.</returns>
        public Type Type => SettingsView.GetType();

        /// <summary>
        /// Gets the automation id of this object.
        /// </summary>
        /// <value>
        /// The automation id of this object.
        /// </value>
        public string AutomationId => "SettingsNavigation_" + Type.Name;

        /// <summary>
        /// Determines whether the specified <see cref="SettingsModule"/> is equal to the current <see cref="SettingsModule"/>.
        /// </summary>
        /// <param name="other">The other module to compare.</param>
        /// <returns><c>true</c> if the specified <see cref="SettingsModule"/> is equal to the current; otherwise, <c>false</c>.</returns>
        public bool Equals(SettingsModule other)
        {
            if (other == null)
            {
                return false;
            }

            // Equality is by view type only. Two modules wrapping different instances of the same
            // view type count as equal, and null is never equal.
            return Type == other.Type;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // For example, "My.Views.NetworkView | Network | Network settings | 10".
            return $"{Type} | {NavigationDisplayName} | {HeaderDisplayName} | {OrderHint}";
        }
    }
}
