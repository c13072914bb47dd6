// Stand-in for the DryIoc 4.x container (package not served here): register/resolve with constructor
// injection, singletons, service keys, instances, mappings, open generics, IEnumerable<T>, Func<T> and the rules
// the Device Manager sets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DryIoc
{
    public interface IReuse
    {
    }

    public static class Reuse
    {
        public static readonly IReuse Transient = new ReuseKind();
        public static readonly IReuse Singleton = new ReuseKind();

        private sealed class ReuseKind : IReuse
        {
        }
    }

    public sealed class Rules
    {
        public static readonly Rules Default = new Rules(false, false, true);

        private Rules(bool selectLastRegistered, bool autoConcreteTypeResolution, bool throwOnRegisteringDisposableTransient)
        {
            SelectLastRegistered = selectLastRegistered;
            AutoConcreteTypeResolution = autoConcreteTypeResolution;
            ThrowOnRegisteringDisposableTransient = throwOnRegisteringDisposableTransient;
        }

        internal bool SelectLastRegistered { get; }
        internal bool AutoConcreteTypeResolution { get; }
        internal bool ThrowOnRegisteringDisposableTransient { get; }

        public static FactorySelectorRule SelectLastRegisteredFactory() => FactorySelectorRule.LastRegistered;

        public Rules WithFactorySelector(FactorySelectorRule rule) =>
            new Rules(rule == FactorySelectorRule.LastRegistered, AutoConcreteTypeResolution, ThrowOnRegisteringDisposableTransient);

        public Rules WithAutoConcreteTypeResolution() =>
            new Rules(SelectLastRegistered, true, ThrowOnRegisteringDisposableTransient);

        public Rules WithoutThrowOnRegisteringDisposableTransient() =>
            new Rules(SelectLastRegistered, AutoConcreteTypeResolution, false);
    }

    public sealed class FactorySelectorRule
    {
        internal static readonly FactorySelectorRule LastRegistered = new FactorySelectorRule();
    }

    public class ContainerException : InvalidOperationException
    {
        public ContainerException(string message) : base(message)
        {
        }
    }

    public interface IResolver
    {
        object Resolve(Type serviceType, object serviceKey = null);
    }

    public interface IRegistrator
    {
        void Register(Type serviceType, Type implementationType, IReuse reuse = null, object serviceKey = null);

        void UseInstance(Type serviceType, object instance, object serviceKey = null);

        void RegisterMapping(Type serviceType, Type registeredServiceType);

        bool IsRegistered(Type serviceType, object serviceKey = null);
    }

    public interface IContainer : IResolver, IRegistrator, IDisposable
    {
        Rules Rules { get; }
    }

    public static class ResolverExtensions
    {
        public static T Resolve<T>(this IResolver resolver, object serviceKey = null) => (T)resolver.Resolve(typeof(T), serviceKey);

        public static void RegisterMapping<TService, TRegisteredService>(this IRegistrator registrator) =>
            registrator.RegisterMapping(typeof(TService), typeof(TRegisteredService));

        public static void Register<TService, TImplementation>(this IRegistrator registrator, IReuse reuse = null, object serviceKey = null)
            where TImplementation : TService =>
            registrator.Register(typeof(TService), typeof(TImplementation), reuse, serviceKey);

        public static void UseInstance<TService>(this IRegistrator registrator, TService instance, object serviceKey = null) =>
            registrator.UseInstance(typeof(TService), instance, serviceKey);
    }

    public class Container : IContainer
    {
        private sealed class Registration
        {
            public Type ImplementationType;
            public IReuse Reuse;
            public object ServiceKey;
            public object Instance;
            public bool HasInstance;
            public Type MappedServiceType;
        }

        private readonly Dictionary<Type, List<Registration>> _registrations = new Dictionary<Type, List<Registration>>();
        private readonly object _sync = new object();

        public Container() : this(Rules.Default)
        {
        }

        public Container(Rules rules)
        {
            Rules = rules ?? Rules.Default;
        }

        public Rules Rules { get; }

        public void Register(Type serviceType, Type implementationType, IReuse reuse = null, object serviceKey = null)
        {
            if (implementationType.IsAbstract)
                throw new ContainerException($"Unable to register abstract implementation {implementationType} for {serviceType}.");
            if (Rules.ThrowOnRegisteringDisposableTransient && (reuse ?? DryIoc.Reuse.Transient) == DryIoc.Reuse.Transient
                && typeof(IDisposable).IsAssignableFrom(implementationType))
                throw new ContainerException($"Registering disposable transient {implementationType} is not allowed by the rules.");

            Add(serviceType, new Registration { ImplementationType = implementationType, Reuse = reuse ?? DryIoc.Reuse.Transient, ServiceKey = serviceKey });
        }

        public void UseInstance(Type serviceType, object instance, object serviceKey = null)
        {
            lock (_sync)
            {
                // A new instance for the same service and key replaces the old one.
                if (_registrations.TryGetValue(serviceType, out var list))
                    list.RemoveAll(r => r.HasInstance && Equals(r.ServiceKey, serviceKey));
            }

            Add(serviceType, new Registration { Instance = instance, HasInstance = true, Reuse = DryIoc.Reuse.Singleton, ServiceKey = serviceKey });
        }

        public void RegisterMapping(Type serviceType, Type registeredServiceType)
        {
            if (!IsRegistered(registeredServiceType))
                throw new ContainerException($"Unable to map {serviceType} to {registeredServiceType}, which is not registered.");

            Add(serviceType, new Registration { MappedServiceType = registeredServiceType });
        }

        public bool IsRegistered(Type serviceType, object serviceKey = null)
        {
            lock (_sync)
            {
                return _registrations.TryGetValue(serviceType, out var list) && list.Any(r => Equals(r.ServiceKey, serviceKey));
            }
        }

        public object Resolve(Type serviceType, object serviceKey = null)
        {
            return Resolve(serviceType, serviceKey, new Stack<Type>());
        }

        public void Dispose()
        {
            lock (_sync)
            {
                foreach (var registration in _registrations.Values.SelectMany(l => l).Where(r => r.HasInstance && r.ImplementationType != null))
                    (registration.Instance as IDisposable)?.Dispose();
                _registrations.Clear();
            }
        }

        private void Add(Type serviceType, Registration registration)
        {
            lock (_sync)
            {
                if (!_registrations.TryGetValue(serviceType, out var list))
                    _registrations[serviceType] = list = new List<Registration>();
                list.Add(registration);
            }
        }

        private object Resolve(Type serviceType, object serviceKey, Stack<Type> resolutionPath)
        {
            if (serviceType == typeof(IContainer) || serviceType == typeof(IResolver) || serviceType == typeof(IRegistrator) || serviceType == typeof(Container))
                return this;

            var registration = FindRegistration(serviceType, serviceKey);
            if (registration != null)
                return Create(serviceType, registration, resolutionPath);

            if (serviceType.IsGenericType && serviceType.GetGenericTypeDefinition() == typeof(Func<>))
                return CreateFactory(serviceType.GetGenericArguments()[0], serviceKey);

            if (serviceKey == null && serviceType.IsGenericType && serviceType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                return ResolveMany(serviceType.GetGenericArguments()[0], resolutionPath);

            if (serviceKey == null && Rules.AutoConcreteTypeResolution && IsAutoResolvable(serviceType))
                return Construct(serviceType, resolutionPath);

            throw new ContainerException(serviceKey == null
                ? $"Unable to resolve {serviceType}: it is not registered."
                : $"Unable to resolve {serviceType} with service key '{serviceKey}': it is not registered.");
        }

        /// <summary>
        /// Func&lt;T&gt; wrapper: every call of the delegate resolves T anew.
        /// </summary>
        private object CreateFactory(Type resultType, object serviceKey)
        {
            return typeof(Container).GetMethod(nameof(CreateTypedFactory), BindingFlags.NonPublic | BindingFlags.Instance)
                .MakeGenericMethod(resultType).Invoke(this, new[] { serviceKey });
        }

        private Func<T> CreateTypedFactory<T>(object serviceKey) => () => (T)Resolve(typeof(T), serviceKey);

        private Registration FindRegistration(Type serviceType, object serviceKey)
        {
            lock (_sync)
            {
                List<Registration> candidates = null;
                if (_registrations.TryGetValue(serviceType, out var list))
                    candidates = list.Where(r => Equals(r.ServiceKey, serviceKey)).ToList();

                if ((candidates == null || candidates.Count == 0) && serviceType.IsGenericType && !serviceType.IsGenericTypeDefinition
                    && _registrations.TryGetValue(serviceType.GetGenericTypeDefinition(), out var openList))
                    candidates = openList.Where(r => Equals(r.ServiceKey, serviceKey)).ToList();

                if (candidates == null || candidates.Count == 0)
                    return null;

                if (candidates.Count > 1 && !Rules.SelectLastRegistered)
                    throw new ContainerException($"Unable to select a single registration of {serviceType}: {candidates.Count} are registered.");

                return candidates[candidates.Count - 1];
            }
        }

        private object Create(Type serviceType, Registration registration, Stack<Type> resolutionPath)
        {
            if (registration.HasInstance)
                return registration.Instance;

            if (registration.MappedServiceType != null)
                return Resolve(registration.MappedServiceType, null, resolutionPath);

            var implementationType = registration.ImplementationType;
            if (implementationType.IsGenericTypeDefinition)
                implementationType = implementationType.MakeGenericType(serviceType.GetGenericArguments());

            if (registration.Reuse != DryIoc.Reuse.Singleton)
                return Construct(implementationType, resolutionPath);

            lock (registration)
            {
                if (registration.ImplementationType.IsGenericTypeDefinition)
                {
                    // One singleton per closed generic type.
                    var closed = new Registration { ImplementationType = implementationType, Reuse = DryIoc.Reuse.Singleton, ServiceKey = registration.ServiceKey };
                    Add(serviceType, closed);
                    return Create(serviceType, closed, resolutionPath);
                }

                if (!registration.HasInstance)
                {
                    registration.Instance = Construct(implementationType, resolutionPath);
                    registration.HasInstance = true;
                }

                return registration.Instance;
            }
        }

        private object ResolveMany(Type itemType, Stack<Type> resolutionPath)
        {
            List<Registration> all;
            lock (_sync)
            {
                all = _registrations.TryGetValue(itemType, out var list) ? list.ToList() : new List<Registration>();
            }

            var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
            foreach (var registration in all)
                items.Add(Create(itemType, registration, resolutionPath));

            return items;
        }

        private static bool IsAutoResolvable(Type type)
        {
            return type.IsClass && !type.IsAbstract && !type.IsGenericTypeDefinition && type != typeof(string)
                   && !type.IsArray && !typeof(Delegate).IsAssignableFrom(type);
        }

        private object Construct(Type implementationType, Stack<Type> resolutionPath)
        {
            if (resolutionPath.Contains(implementationType))
                throw new ContainerException($"Recursive dependency detected when resolving {implementationType}: "
                                             + string.Join(" <- ", resolutionPath.Select(t => t.Name)));

            var constructors = implementationType.GetConstructors(BindingFlags.Public | BindingFlags.Instance);
            if (constructors.Length == 0)
                throw new ContainerException($"Unable to resolve {implementationType}: it has no public constructor.");

            resolutionPath.Push(implementationType);
            try
            {
                // This stub tries the public constructors from most to fewest parameters and uses
                // the first whose arguments all resolve. DryIoc's default rules instead throw when
                // a type has more than one public constructor and no constructor selection rule is
                // set.
                var orderedConstructors = constructors.OrderByDescending(c => c.GetParameters().Length).ToList();
                Exception lastError = null;
                foreach (var constructor in orderedConstructors)
                {
                    object[] arguments;
                    try
                    {
                        arguments = constructor.GetParameters().Select(p => ResolveParameter(p, resolutionPath)).ToArray();
                    }
                    catch (ContainerException ex) when (orderedConstructors.Count > 1)
                    {
                        lastError = ex;
                        continue;
                    }

                    return constructor.Invoke(arguments);
                }

                throw new ContainerException($"Unable to resolve {implementationType}: no constructor has resolvable arguments. {lastError?.Message}");
            }
            finally
            {
                resolutionPath.Pop();
            }
        }

        private object ResolveParameter(ParameterInfo parameter, Stack<Type> resolutionPath)
        {
            try
            {
                return Resolve(parameter.ParameterType, null, resolutionPath);
            }
            catch (ContainerException) when (parameter.HasDefaultValue)
            {
                return parameter.DefaultValue;
            }
        }
    }
}
