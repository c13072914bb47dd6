// ReSharper disable once CheckNamespace
namespace Evvovik.DeviceManager.API.V1.Common.PluginServices
{
    using System;
    using Evvovik.DeviceManager.API.V1.Common.Modularity;

    /// <summary>
    ///     Provides extension methods to register types for device (registration) actions.
    /// </summary>
    public static class DeviceRegistrationActionExtensions
    {
        /// <summary>
        ///     Registers a type.
        /// </summary>
        /// <typeparam name="TRegistrationAction">The type of the device registration action.</typeparam>
        /// <param name="container">The IoC container.</param>
        [Obsolete("This device registration interface is obsolete. Use IDeviceRegistrationCallback instead.")]
        public static void RegisterDeviceRegistrationAction<TRegistrationAction>(this IIoCContainer container)
            where TRegistrationAction : IDeviceRegistrationAction
        {
            // Each action type is registered under its full type name, so several implementations
            // can coexist and be resolved together.
            container.Register<IDeviceRegistrationAction, TRegistrationAction>(typeof(TRegistrationAction).FullName);
        }

        /// <summary>
        ///     Registers a type.
        /// </summary>
        /// <typeparam name="TRegistrationAction">The type of the device registration action.</typeparam>
        /// <param name="container">The IoC container.</param>
        public static void RegisterDeviceRegistrationCallback<TRegistrationAction>(this IIoCContainer container)
            where TRegistrationAction : IDeviceRegistrationCallback
        {
            // Registered as transient under the full type name.
            container.Register<IDeviceRegistrationCallback, TRegistrationAction>(typeof(TRegistrationAction).FullName);
        }

        /// <summary>
        ///     Registers a type.
        /// </summary>
        /// <typeparam name="TRegistrationAction">The type of the device deregistration action.</typeparam>
        /// <param name="container">The IoC container.</param>
        [Obsolete("Use the async version of device deletion action IAsyncDeleteDeviceAction.")]
        public static void RegisterDeviceDeregistrationAction<TRegistrationAction>(this IIoCContainer container)
            where TRegistrationAction : IDeviceDeregistrationAction
        {
            // Keyed by full type name, like the other registration helpers in this class.
            container.Register<IDeviceDeregistrationAction, TRegistrationAction>(typeof(TRegistrationAction).FullName);
        }

        /// <summary>
        /// Registers a <see cref="IAsyncDeleteDeviceAction"/>
        /// </summary>
        /// <typeparam name="TRegistrationAction">The type of the device deletion action.</typeparam>
        /// <param name="container">The IoC container.</param>
        public static void RegisterAsyncDeleteDeviceAction<TRegistrationAction>(this IIoCContainer container)
            where TRegistrationAction : IAsyncDeleteDeviceAction
        {
            // Full type name as key, so registering the same type twice targets the same name.
            container.Register<IAsyncDeleteDeviceAction, TRegistrationAction>(typeof(TRegistrationAction).FullName);
        }
    }
}
