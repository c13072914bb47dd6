// Stand-in for Prism 7 Prism.Modularity (package not served here): module catalog with dependency
// validation, module manager that loads module assemblies and initializes modules in dependency order.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Prism.Modularity
{
    public enum InitializationMode
    {
        WhenAvailable,
        OnDemand
    }

    public enum ModuleState
    {
        NotStarted,
        LoadingTypes,
        ReadyForInitialization,
        Initializing,
        Initialized
    }

    public interface IModuleCatalogItem
    {
    }

    public interface IModuleInfo : IModuleCatalogItem
    {
        Collection<string> DependsOn { get; set; }

        InitializationMode InitializationMode { get; set; }

        string ModuleName { get; set; }

        string ModuleType { get; set; }

        string Ref { get; set; }

        ModuleState State { get; set; }
    }

    [Serializable]
    public class ModuleInfo : IModuleInfo
    {
        public ModuleInfo() : this(null, null)
        {
        }

        public ModuleInfo(string name, string type)
        {
            ModuleName = name;
            ModuleType = type;
            DependsOn = new Collection<string>();
        }

        public Collection<string> DependsOn { get; set; }

        public InitializationMode InitializationMode { get; set; }

        public string ModuleName { get; set; }

        public string ModuleType { get; set; }

        public string Ref { get; set; }

        public ModuleState State { get; set; }
    }

    public static class CollectionExtensions
    {
        public static Collection<T> AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
            return collection;
        }
    }

    [Serializable]
    public class ModularityException : Exception
    {
        public ModularityException(string message) : base(message)
        {
        }

        public ModularityException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ModularityException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    [Serializable]
    public class ModuleInitializeException : ModularityException
    {
        public ModuleInitializeException(string message) : base(message)
        {
        }

        protected ModuleInitializeException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    public interface IModuleCatalog
    {
        IEnumerable<IModuleInfo> Modules { get; }

        void Initialize();

        IEnumerable<IModuleInfo> GetDependentModules(IModuleInfo moduleInfo);
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private bool _isLoaded;

        public Collection<IModuleCatalogItem> Items { get; } = new Collection<IModuleCatalogItem>();

        public IEnumerable<IModuleInfo> Modules => Items.OfType<IModuleInfo>();

        public void Load()
        {
            _isLoaded = true;
            InnerLoad();
        }

        protected virtual void InnerLoad()
        {
        }

        public void Initialize()
        {
            if (!_isLoaded)
                Load();

            Validate();
        }

        public IEnumerable<IModuleInfo> GetDependentModules(IModuleInfo moduleInfo)
        {
            return moduleInfo.DependsOn.Select(name => Modules.First(m => m.ModuleName == name));
        }

        /// <summary>
        /// Module names must be unique and every dependency must be in the catalog.
        /// </summary>
        protected virtual void Validate()
        {
            // This stub throws plain ModularityException for both checks; Prism throws its
            // subclasses DuplicateModuleException and ModuleNotFoundException.
            var duplicate = Modules.GroupBy(m => m.ModuleName).FirstOrDefault(g => g.Count() > 1);
            if (duplicate != null)
                throw new ModularityException($"A duplicated module with name {duplicate.Key} has been found by the loader.");

            foreach (var module in Modules)
            {
                var missing = module.DependsOn.FirstOrDefault(name => Modules.All(m => m.ModuleName != name));
                if (missing != null)
                    throw new ModularityException($"Module {module.ModuleName} depends on module {missing}, which is not in the module catalog.");
            }
        }
    }

    public interface IModuleInitializer
    {
        void Initialize(IModuleInfo moduleInfo);
    }

    public interface IModuleManager
    {
        void Run();
    }

    public class ModuleManager : IModuleManager
    {
        private readonly IModuleInitializer _moduleInitializer;
        private readonly IModuleCatalog _moduleCatalog;

        public ModuleManager(IModuleInitializer moduleInitializer, IModuleCatalog moduleCatalog)
        {
            _moduleInitializer = moduleInitializer;
            _moduleCatalog = moduleCatalog;
        }

        /// <summary>
        /// Loads the catalog and initializes every WhenAvailable module after the modules it depends
        /// on; a dependency cycle is an error.
        /// </summary>
        public void Run()
        {
            _moduleCatalog.Initialize();

            var modules = _moduleCatalog.Modules.Where(m => m.InitializationMode == InitializationMode.WhenAvailable).ToList();
            foreach (var module in SortByDependencies(modules))
            {
                if (module.State != ModuleState.NotStarted)
                    continue;

                module.State = ModuleState.LoadingTypes;
                LoadModuleAssembly(module);
                module.State = ModuleState.Initializing;
                _moduleInitializer.Initialize(module);
                module.State = ModuleState.Initialized;
            }
        }

        private static void LoadModuleAssembly(IModuleInfo module)
        {
            if (module.Ref != null && module.Ref.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                Assembly.LoadFrom(new Uri(module.Ref).LocalPath);
        }

        private IEnumerable<IModuleInfo> SortByDependencies(IList<IModuleInfo> modules)
        {
            var sorted = new List<IModuleInfo>();
            var visiting = new HashSet<string>();

            void Visit(IModuleInfo module)
            {
                if (sorted.Contains(module))
                    return;
                if (!visiting.Add(module.ModuleName))
                    throw new ModularityException($"At least one cyclic dependency has been found in the module catalog at {module.ModuleName}.");

                // Dependencies are initialized whatever their InitializationMode; Prism's catalog
                // validation instead rejects a WhenAvailable module that depends on an OnDemand
                // one.
                foreach (var dependency in _moduleCatalog.GetDependentModules(module))
                    Visit(dependency);

                visiting.Remove(module.ModuleName);
                sorted.Add(module);
            }

            foreach (var module in modules)
                Visit(module);

            return sorted;
        }
    }
}
