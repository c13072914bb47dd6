namespace Evvovik.DeviceManager.API.V1.Common.Navigation
{
    using Modularity;
    
    /// <summary>
    /// Provides extension methods related to navigation.
    /// </summary>
    public static class NavigationExtensions
    {
        /// <summary>
        /// Registers a type as view for the specified name.
        /// </summary>
        /// <typeparam name="TView">The type of view to be registered.</typeparam>
        /// <param name="container">The container to register the type with.</param>
        public static void RegisterTypeForNavigation<TView>(this IIoCContainer container) 
        {
            // Keyed by namespace-qualified type name and resolved as object, so navigation looks
            // the view up by that name.
            container.Register<object, TView>($"{typeof(TView)}");
        }

        /// <summary>
        /// Registers a view for the specified name.
        /// </summary>
        /// <typeparam name="TView">The type of view to be registered.</typeparam>
        /// <param name="container">The container to register the type with.</param>
        /// <param name="name">The name of the view.</param>
        public static void RegisterTypeForNavigation<TView>(this IIoCContainer container, string name)
        {
            // The caller's name is the only key; reusing a name for another view type targets the
            // same registration.
            container.Register<object, TView>(name);
        }

    }
}
