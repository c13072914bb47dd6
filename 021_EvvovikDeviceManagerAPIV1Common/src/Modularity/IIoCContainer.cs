namespace Evvovik.DeviceManager.API.V1.Common.Modularity
{
    using System.Collections.Generic;

    /// <summary>
    /// Provides methods for Dependency Injection using an IoC Container.
    /// </summary>
    public interface IIoCContainer
    {
        /// <summary>
        /// Registers a type in the Inversion of Control container as singleton.
        /// </summary>
        /// <typeparam name="TFrom">The resolving type of the IoC container.</typeparam>
        /// <typeparam name="TTo">The implementing type of the IoC container.</typeparam>
        void RegisterSingleton<TFrom, TTo>();

        /// <summary>
        /// Registers a type in the Inversion of Control container as singleton.
        /// </summary>
        /// <param name="fromType">The type that will later on be used to reolve the mapped type.</param>
        /// <param name="toType">The type that will be mapped to the resolved type.</param>
        void RegisterSingleton(System.Type fromType, System.Type toType);

        /// <summary>
        /// Registers a type in the Inversion of Control container as singleton.
        /// </summary>
        /// <typeparam name="TFrom">The resolving type of the IoC container.</typeparam>
        /// <typeparam name="TTo">The implementing type of the IoC container.</typeparam>
        /// <param name="name">The name that will be applied for the mapped type in the container.</param>
        void RegisterSingleton<TFrom, TTo>(string name);

        /// <summary>
        /// Registers a type in the Inversion of Control container as singleton.
        /// </summary>
        /// <param name="fromType">The type that will later on be used to reolve the mapped type.</param>
        /// <param name="toType">The type that will be mapped to the resolved type.</param>
        /// <param name="name">The name that will be applied for the mapped type in the container.</param>
        void RegisterSingleton(System.Type fromType, System.Type toType, string name);

        /// <summary>
        /// Registers a type in the Inversion of Control container.
        /// </summary>
        /// <typeparam name="TFrom">The resolving type of the IoC container.</typeparam>
        /// <typeparam name="TTo">The implementing type of the IoC container.</typeparam>
        void Register<TFrom, TTo>();

        /// <summary>
        /// Registers a type in the Inversion of Control container.
        /// </summary>
        /// <param name="fromType">The type that will later on be used to reolve the mapped type.</param>
        /// <param name="toType">The type that will be mapped to the resolved type.</param>
        void Register(System.Type fromType, System.Type toType);

        /// <summary>
        /// Registers a type in the Inversion of Control container.
        /// </summary>
        /// <typeparam name="TFrom">The resolving type of the IoC container.</typeparam>
        /// <typeparam name="TTo">The implementing type of the IoC container.</typeparam>
        /// <param name="name">The name that will be applied for the mapped type in the container.</param>
        void Register<TFrom, TTo>(string name);

        /// <summary>
        /// Registers a type in the Inversion of Control container.
        /// </summary>
        /// <param name="fromType">The type that will later on be used to reolve the mapped type.</param>
        /// <param name="toType">The type that will be mapped to the resolved type.</param>
        /// <param name="name">The name that will be applied for the mapped type in the container.</param>
        void Register(System.Type fromType, System.Type toType, string name);

        /// <summary>
        /// Maps a type to another defined type in the Inversion of Control container.
        /// </summary>
        /// <typeparam name="TFrom">The type that has been used to resolve the other type.</typeparam>
        /// <typeparam name="TTo">The type that will be mapped to <typeparamref name="TFrom" />.</typeparam>
        void RegisterMapping<TFrom, TTo>();

        /// <summary>
        /// Maps a type to another defined type in the Inversion of Control container.
        /// </summary>
        /// <param name="fromType">The type that has been used to resolve the other type.</param>
        /// <param name="toType">The type that will be mapped to fromtype.</param>
        void RegisterMapping(System.Type fromType, System.Type toType);

        /// <summary>
        /// Registers an instance for dependency injection
        /// </summary>
        /// <param name="instance">The instance to register</param>
        /// <typeparam name="TFrom">The type identifier of the instance</typeparam>
        void UseInstance<TFrom>(object instance);

        /// <summary>
        /// Registers an instance for dependency injection
        /// </summary>
        /// <param name="name">The unique instance name</param>
        /// <param name="instance">The instance to register</param>
        /// <typeparam name="TFrom">The type identifier of the instance</typeparam>
        void UseInstance<TFrom>(string name, object instance);

        /// <summary>
        /// Instantiates a type bound to a type in the Inversion of Control container.
        /// </summary>
        /// <typeparam name="T">The type that shall be initialized from the IoC container.</typeparam>
        /// <returns>An initialized instance of the specified type.</returns>
        T Resolve<T>();

        /// <summary>
        /// Instantiates a type bound to a type in the Inversion of Control container.
        /// </summary>
        /// <typeparam name="T">The type that shall be initialized from the IoC container.</typeparam>
        /// <param name="name">A name that can be passed so that multiple instances of the same type can be initialized and differentiated.</param>
        /// <returns>An initialized instance of the specified type.</returns>
        T Resolve<T>(string name);

        /// <summary>
        /// Performs a blind lookup at a given type within the Inversion of Control container.
        /// </summary>
        /// <param name="type">The type of the object to be resolved.</param>
        /// <returns>The resolved object.</returns>
        object Resolve(System.Type type);

        /// <summary>
        /// Performas a lookup of all instances registered for a specific type.
        /// </summary>
        /// <typeparam name="T">The interface type of the implementing classes.</typeparam>
        /// <returns>Instances of the requested classes.</returns>
        IEnumerable<T> ResolveAll<T>();
    }
}
