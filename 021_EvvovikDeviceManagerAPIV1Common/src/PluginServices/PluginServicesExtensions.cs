// ReSharper disable once CheckNamespace
namespace Evvovik.DeviceManager.API.V1.Common.PluginServices
{
    using Modularity;

    /// <summary>
    ///     Provides extension methods to register types for Device plugin services.
    /// </summary>
    public static class PluginServicesExtensions
    {
        /// <summary>
        ///     Registers a main category type.
        /// </summary>
        /// <typeparam name="TMainCategory">The type of the main category.</typeparam>
        /// <param name="container">The IoC container.</param>
        public static void RegisterMainCategory<TMainCategory>(this IIoCContainer container)
            where TMainCategory : IMainCategory
        {
            // Full type name as registration name.
            container.Register<IMainCategory, TMainCategory>(typeof(TMainCategory).FullName);
        }

        /// <summary>
        ///     Registers a device action type.
        /// </summary>
        /// <typeparam name="TDeviceAction">The type of the device action.</typeparam>
        /// <param name="container">The IoC container.</param>
        public static void RegisterDeviceAction<TDeviceAction>(this IIoCContainer container)
            where TDeviceAction : IDeviceAction
        {
            // Full type name as registration name, so different action types do not collide.
            container.Register<IDeviceAction, TDeviceAction>(typeof(TDeviceAction).FullName);
        }

        /// <summary>
        ///     Registers a Priravex device action type.
        /// </summary>
        /// <typeparam name="TPriravexDeviceAction">The type of the device action.</typeparam>
        /// <param name="container">The IoC container.</param>
        public static void RegisterPriravexDeviceAction<TPriravexDeviceAction>(this IIoCContainer container)
            where TPriravexDeviceAction : ISupportsPriravexDeviceAction
        {
            // Registered without a name, unlike the other helpers here.
            container.Register<ISupportsPriravexDeviceAction, TPriravexDeviceAction>();
        }
    }
}
