namespace Evvovik.DeviceManager.API.V1.Common.Startup
{
    using Evvovik.DeviceManager.API.V1.Common.Modularity;

    /// <summary>
    ///     Provides extension methods to register types for commands.
    /// </summary>
    public static class StartupManagerExtensions
    {
        /// <summary>
        /// Registers <see cref="IStartupCommand"/>
        /// where the name is the UniqueId
        /// </summary>
        /// <typeparam name="TStartupCommand">The type of the startup command.</typeparam>
        /// <param name="container">The container.</param>
        public static void RegisterStartupCommand<TStartupCommand>(this IIoCContainer container)
            where TStartupCommand : IStartupCommand
        {
            // The interpolation uses the type's ToString, which gives the namespace-qualified
            // name, unlike the simple Name used for workflow registrations.
            container.Register<IStartupCommand, TStartupCommand>($"{typeof(TStartupCommand)}");
        }
    }
}
