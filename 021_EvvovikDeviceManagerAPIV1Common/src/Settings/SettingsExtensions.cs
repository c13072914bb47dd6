namespace Evvovik.DeviceManager.API.V1.Common.Settings
{
    using System.Windows;

    using Evvovik.DeviceManager.API.V1.Common.Modularity;

    /// <summary>
    /// Provides extension methods to register settings providers and/or views.
    /// </summary>
    public static class SettingsExtensions
    {

        /// <summary>
        /// Registers type <typeparamref name="TView"/> with <see cref="ISettingsView"/> for dependency injection
        /// </summary>
        /// <typeparam name="TView">The type of the settings screen.</typeparam>
        /// <param name="container">The container to register the type with.</param>
        public static void RegisterSettingsView<TView>(this IIoCContainer container)
            where TView : FrameworkElement, ISettingsView
        {
            // Keyed by full type name, so each settings view type gets its own registration.
            container.Register<ISettingsView, TView>(typeof(TView).FullName);
        }
    }
}
