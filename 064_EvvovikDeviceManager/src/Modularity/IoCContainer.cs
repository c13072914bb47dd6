/*
 * Wraps a DryIoc container behind IIoCContainer, with each method forwarding one call. Singleton
 * registrations use Reuse.Singleton and the others use the container's default reuse. The named
 * overloads pass the name as the DryIoc service key, so a named registration is reached only
 * through the named Resolve.
 */
using System;
using System.Collections.Generic;
using DryIoc;
using Evvovik.DeviceManager.API.V1.Common.Modularity;

namespace Evvovik.DeviceManager.Modularity
{
    /// <summary>
    ///     This implementation is just a wrapper around the real DI container
    ///     because we do not want the logging or any other 3rd part plugin
    ///     to have any direct access to the container! This means, that if
    ///     we decide to switch the DI container, there is no 3rd part plugin
    ///     to break!
    /// </summary>
    public class IoCContainer : IIoCContainer
    {
        /// <summary>
        /// Supplied by the caller; this class only forwards to it and never disposes it.
        /// </summary>
        private readonly IContainer _container;

        public IoCContainer(IContainer container)
        {
            _container = container;
        }

        public void RegisterSingleton<TFrom, TTo>()
        {
            _container.Register(typeof(TFrom), typeof(TTo), Reuse.Singleton);
        }

        public void RegisterSingleton(Type fromType, Type toType)
        {
            _container.Register(fromType, toType, Reuse.Singleton);
        }

        public void RegisterSingleton<TFrom, TTo>(string name)
        {
            _container.Register(typeof(TFrom), typeof(TTo), Reuse.Singleton, serviceKey: name);
        }

        public void RegisterSingleton(Type fromType, Type toType, string name)
        {
            _container.Register(fromType, toType, Reuse.Singleton, serviceKey: name);
        }

        public void Register<TFrom, TTo>()
        {
            _container.Register(typeof(TFrom), typeof(TTo));
        }

        public void Register(Type fromType, Type toType)
        {
            _container.Register(fromType, toType);
        }

        public void Register<TFrom, TTo>(string name)
        {
            _container.Register(typeof(TFrom), typeof(TTo), serviceKey: name);
        }

        public void Register(Type fromType, Type toType, string name)
        {
            _container.Register(fromType, toType, serviceKey: name);
        }

        public void RegisterMapping<TFrom, TTo>()
        {
            // Makes TFrom resolve through the existing registration of TTo, sharing its reuse, so
            // TTo has to be registered first.
            _container.RegisterMapping<TFrom, TTo>();
        }

        public void RegisterMapping(Type fromType, Type toType)
        {
            _container.RegisterMapping(fromType, toType);
        }

        public void UseInstance<TFrom>(object instance)
        {
            // Registers an existing object, which every resolve of TFrom then returns as is.
            _container.UseInstance(typeof(TFrom), instance);
        }

        public void UseInstance<TFrom>(string name, object instance)
        {
            _container.UseInstance(typeof(TFrom), instance, serviceKey: name);
        }

        public T Resolve<T>()
        {
            // The cast turns DryIoc's object result into T; an unregistered type fails inside
            // DryIoc's Resolve before the cast.
            return (T)_container.Resolve(typeof(T));
        }

        public T Resolve<T>(string name)
        {
            return (T)_container.Resolve(typeof(T), serviceKey: name);
        }

        public object Resolve(Type type)
        {
            return _container.Resolve(type);
        }

        public IEnumerable<T> ResolveAll<T>()
        {
            // Resolving IEnumerable<T> returns the registrations of T as a sequence, which is
            // empty when none exist.
            return _container.Resolve<IEnumerable<T>>();
        }
    }
}
