/*
 * Finds plug-in modules by scanning ModulePath inside a temporary child AppDomain, loading
 * candidate assemblies reflection-only so that they are not loaded for execution in the main
 * domain. InnerLoad checks the path, builds the child domain, and creates InnerModuleInfoLoader
 * there through remoting. It preloads the parent's assembly files into that domain, then receives
 * ModuleInfo entries and the names of the framework modules. The loader reads module names and
 * dependencies from attribute data and resolves missing references from the scanned directory
 * while it works. Back in the main domain, every other module is made to depend on each framework
 * module, each module folder becomes a probing path, and the child domain is unloaded.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Policy;
using JetBrains.Annotations;
using NLog;
using Prism.Modularity;
using Evvovik.DeviceManager.API.Internal.Modularity;
using Evvovik.DeviceManager.API.V1.Common.Modularity;
using Evvovik.DeviceManager.Common.Tools.IO;
using IModule = Evvovik.DeviceManager.API.V1.Common.Modularity.IModule;
using ModuleAttribute = Evvovik.DeviceManager.API.V1.Common.Modularity.ModuleAttribute;
using ModuleDependencyAttribute = Evvovik.DeviceManager.API.V1.Common.Modularity.ModuleDependencyAttribute;

namespace Evvovik.DeviceManager.Modularity
{
    /// <summary>
    /// Based on Prism ModuleCatalog. Adds AssemblyResolveHelper to enable plug-in loading.
    /// </summary>
    public class CustomModuleCatalog : ModuleCatalog
    {
        /// <summary>
        /// Inner ModuleInfoLoader which adds the reflection only assembly resolve handler. Which loads assemblies not matching the name of the requesting assembly based
        /// on the given path.
        /// </summary>
        private class InnerModuleInfoLoader : MarshalByRefObject
        {
            /// <summary>
            /// The resolve handler is attached only for the scan. IModule is looked up among the
            /// reflection-only assemblies because the runtime typeof(IModule) is not assignable
            /// from reflection-only types. First throws when its assembly was not preloaded, so
            /// LoadAssemblies has to run before this call.
            /// </summary>
            internal ModuleInfo[] GetModuleInfos(string path, out string[] frameworkModules)
            {
                var directory = new DirectoryInfo(path);

                ResolveEventHandler resolveEventHandler = (object sender, ResolveEventArgs args) => OnReflectionOnlyResolve(args, directory);

                AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += resolveEventHandler;

                Type IModuleType = AppDomain.CurrentDomain.ReflectionOnlyGetAssemblies().First(asm => asm.FullName == typeof(IModule).Assembly.FullName).GetType(typeof(IModule).FullName);
                var moduleInfos = GetNotAllreadyLoadedModuleInfos(directory, IModuleType).ToArray();

                AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= resolveEventHandler;

                // The static list was filled by CreateModuleInfo during the scan and is returned
                // as an array across the domain boundary.
                frameworkModules = _frameworkModules.ToArray();

                return moduleInfos;
            }

            private System.Collections.Generic.IEnumerable<ModuleInfo> GetNotAllreadyLoadedModuleInfos(DirectoryInfo directory, Type IModuleType)
            {
                var moduleInfos = new System.Collections.Generic.List<ModuleInfo>();

                var alreadyLoadedAssemblies = AppDomain.CurrentDomain.ReflectionOnlyGetAssemblies();

                // Takes *Module.dll files from every subfolder, drops those whose file name
                // (ignoring case) matches an assembly already loaded reflection-only, and keeps
                // only the first file of each exact name. Example: A\FooModule.dll and
                // B\FooModule.dll yield only the first one enumerated.
                var files =
                    directory.GetFiles("*Module.dll", SearchOption.AllDirectories).Where(file => alreadyLoadedAssemblies.FirstOrDefault(assembly => string.Compare(Path.GetFileName(assembly.Location), file.Name, StringComparison.OrdinalIgnoreCase) == 0) == null).GroupBy(file => file.Name).
                              Select(group => group.First());

                var validFiles = new System.Collections.Generic.List<FileInfo>();

                // The first pass keeps only files that load as managed assemblies; a
                // BadImageFormatException, as from a native DLL, drops the file silently, and any
                // other exception propagates.
                foreach (var file in files)
                {
                    try
                    {
                        System.Reflection.Assembly.ReflectionOnlyLoadFrom(file.FullName);

                        validFiles.Add(file);
                    }
                    catch (BadImageFormatException)
                    {
                    }
                }

                foreach (var file in validFiles)
                {
                    var assembly = System.Reflection.Assembly.ReflectionOnlyLoadFrom(file.FullName);

                    try
                    {
                        // Only concrete types implementing IModule count. An exception while
                        // scanning one assembly is logged and ends the scan of that assembly, but
                        // infos already added from it stay.
                        foreach (var type in GetLoadableTypes(assembly).Where(IModuleType.IsAssignableFrom)
                                 .Where(t => t != IModuleType).Where(t => !t.IsAbstract))
                        {
                            moduleInfos.Add(CreateModuleInfo(type));
                            LogManager.GetCurrentClassLogger().Info("Created module info for module dll {0}", file.Name);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.GetCurrentClassLogger().Error(ex, "Could not load module dll {0}", file.Name);
                        // skip
                    }
                }
                return moduleInfos;
            }

            /// <summary>
            /// When some types in the assembly cannot load, for example because a dependency is
            /// missing, the types that did load are returned and the null entries are dropped.
            /// </summary>
            private static System.Collections.Generic.IEnumerable<Type> GetLoadableTypes(
                System.Reflection.Assembly assembly)
            {
                try
                {
                    return assembly.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException ex)
                {
                    return ex.Types.Where(t => t != null);
                }
            }

            /// <summary>
            /// An assembly already loaded reflection-only with the same full name (ignoring case)
            /// is reused. Otherwise the name's .dll is looked for in the scanned directory combined
            /// with the requesting assembly's directory, then in that folder's x64 or x86 subfolder
            /// matching the process bitness. Example: in a 64-bit process a request for Bar tries
            /// ...\Bar.dll and then ...\x64\Bar.dll. A null result leaves the reference unresolved.
            /// </summary>
            private static System.Reflection.Assembly OnReflectionOnlyResolve(ResolveEventArgs args, DirectoryInfo directory)
            {
                var loadedAssembly =
                    AppDomain.CurrentDomain.ReflectionOnlyGetAssemblies().FirstOrDefault(
                        asm => string.Equals(asm.FullName, args.Name, StringComparison.OrdinalIgnoreCase));

                if (loadedAssembly != null)
                {
                    return loadedAssembly;
                }

                var assemblyName = new System.Reflection.AssemblyName(args.Name);
                var directoryInfo = IOUtil.GetAssemblyDirectory(args.RequestingAssembly);
                var assemblyPath = Path.Combine(directory.FullName, directoryInfo, assemblyName.Name + ".dll");

                if (File.Exists(assemblyPath))
                {
                    return System.Reflection.Assembly.ReflectionOnlyLoadFrom(assemblyPath);
                }

                var bittyPath = Path.Combine(directory.FullName, directoryInfo,
                                             Environment.Is64BitProcess ? "x64" : "x86", assemblyName.Name + ".dll");

                if (File.Exists(bittyPath))
                {
                    return System.Reflection.Assembly.ReflectionOnlyLoadFrom(bittyPath);
                }

                return null;
            }

            /// <summary>
            /// Preloads the given files reflection-only so that references to them resolve during
            /// the scan; a FileNotFoundException skips the file, and other exceptions propagate.
            /// </summary>
            internal void LoadAssemblies(System.Collections.Generic.IEnumerable<string> assemblies)
            {
                foreach (string assemblyPath in assemblies)
                {
                    try
                    {
                        System.Reflection.Assembly.ReflectionOnlyLoadFrom(assemblyPath);
                    }
                    catch (FileNotFoundException)
                    {
                        // Continue loading assemblies even if an assembly can not be loaded in the new AppDomain
                    }
                }
            }

            /// <summary>
            /// Attributes are matched by full type name and read through CustomAttributeData
            /// because reflection-only types differ from the runtime types and their attributes
            /// cannot be instantiated. The name defaults to the type's simple name unless the
            /// ModuleAttribute's ModuleName named argument sets it. Each ModuleDependencyAttribute
            /// adds its first constructor argument as a dependency.
            /// </summary>
            private static ModuleInfo CreateModuleInfo(Type type)
            {
                string name = type.Name;
                var dependsOn = new System.Collections.Generic.List<string>();

                var moduleDependency =
                    System.Reflection.CustomAttributeData.GetCustomAttributes(type).FirstOrDefault(
                        cad => cad.Constructor.DeclaringType.FullName == typeof(ModuleAttribute).FullName);

                if (moduleDependency != null)
                {
                    foreach (var namedArgument in moduleDependency.NamedArguments)
                    {
                        if (namedArgument.MemberInfo.Name == "ModuleName")
                        {
                            name = (string)namedArgument.TypedValue.Value;
                        }
                    }
                }

                System.Collections.Generic.IEnumerable<System.Reflection.CustomAttributeData> customAttributes =
                    System.Reflection.CustomAttributeData.GetCustomAttributes(type).Where(
                        cad =>
                        cad.Constructor.DeclaringType.FullName == typeof(ModuleDependencyAttribute).FullName);

                foreach (var customAttributeData in customAttributes)
                {
                    dependsOn.Add((string)customAttributeData.ConstructorArguments[0].Value);
                }

                var frameworkModule =
                    System.Reflection.CustomAttributeData.GetCustomAttributes(type)
                          .FirstOrDefault(cad => cad.Constructor.DeclaringType.FullName ==
                                                 typeof(FrameworkModule).FullName);

                // A type carrying the FrameworkModule attribute has its module name recorded, and
                // InnerLoad later makes other modules depend on it.
                if (frameworkModule != null)
                {
                    _frameworkModules.Add(name);
                }

                // Ref holds the assembly's escaped code base, a file URI that InnerLoad turns back
                // into the module's directory.
                var moduleInfo = new ModuleInfo(name,
                                                type.AssemblyQualifiedName)
                                 {
                                     Ref = type.Assembly.EscapedCodeBase
                                 };
                moduleInfo.DependsOn.AddRange(dependsOn);
                return moduleInfo;
            }

            /// <summary>
            /// Static, so it belongs to the child domain that runs the scan and grows with every
            /// module that is marked as a framework module there.
            /// </summary>
            static System.Collections.Generic.IList<string> _frameworkModules =
                new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// Must name an existing directory before loading, or InnerLoad throws
        /// InvalidOperationException.
        /// </summary>
        public string ModulePath { get; set; }

        protected override void InnerLoad()
        {
            if (string.IsNullOrEmpty(ModulePath))
            {
                throw new InvalidOperationException("ModulePath cannot be null or empty.");
            }
            if (!Directory.Exists(ModulePath))
            {
                throw new InvalidOperationException(
                    string.Format(
                        System.Globalization.CultureInfo.CurrentCulture, "Directoy not found"));
            }

            var childDomain = BuildChildDomain(AppDomain.CurrentDomain);

            try
            {
                var paths = new System.Collections.Generic.List<string>();
                // Collects the file paths of the parent's loaded assemblies, skipping dynamic
                // assemblies and those with no location, because only file-based assemblies can be
                // preloaded in the child domain.
                paths.AddRange(
                               AppDomain.CurrentDomain.GetAssemblies()
                                        .Where(assembly =>
                                               !(assembly is System.Reflection.Emit.AssemblyBuilder) &&
                                               assembly.GetType().FullName !=
                                               "System.Reflection.Emit.InternalAssemblyBuilder" &&
                                               !string.IsNullOrEmpty(assembly.Location))
                                        .Select(assembly => assembly.Location));

                // The loader is created in the child domain and Unwrap returns a proxy, so the
                // calls below execute in that domain.
                var loader =
                    (InnerModuleInfoLoader)
                    childDomain.CreateInstanceFrom(typeof(InnerModuleInfoLoader).Assembly.Location,
                                                   typeof(InnerModuleInfoLoader).FullName).Unwrap();

                loader.LoadAssemblies(paths);

                string[] frameworkModules;

                var moduleInfos = loader.GetModuleInfos(ModulePath, out frameworkModules);

                foreach (var moduleInfo in moduleInfos)
                {
                    // Each module that is not itself a framework module depends on every framework
                    // module. Example: with framework module Core, a module declaring DependsOn
                    // [Bar] ends with [Bar, Core].
                    if (!frameworkModules.Contains(moduleInfo.ModuleName))
                    {
                        moduleInfo.DependsOn.AddRange(frameworkModules);
                    }

                    // The code-base URI is reduced to its folder and converted to a local path, so
                    // the module's own dependencies can be resolved from its folder at runtime.
                    string moduleDir = new Uri(Path.GetDirectoryName(moduleInfo.Ref)).LocalPath;
                    AssemblyResolveHelper.GetInstance().AddProbingPath(moduleDir);
                }

                Items.AddRange(moduleInfos);
            }
            finally
            {
                // Runs in finally, so the child domain and every assembly loaded into it are
                // released even when the scan throws.
                AppDomain.Unload(childDomain);
            }
        }

        /// <summary>
        /// Creates a new child domain and copies the evidence from a parent domain.
        /// </summary>
        /// <param name="parentDomain">The parent domain.</param>
        /// <returns>The new child domain.</returns>
        protected virtual AppDomain BuildChildDomain(AppDomain parentDomain)
        {
            // The child domain gets a copy of the parent's evidence and reuses the parent's setup,
            // including its configuration file. The method is virtual, so a subclass can change
            // how the discovery domain is built.
            if (parentDomain is null)
            {
                throw new ArgumentNullException("parentDomain");
            }

            Evidence evidence = new Evidence(parentDomain.Evidence);
            AppDomainSetup setup = parentDomain.SetupInformation;

            setup.ConfigurationFile = parentDomain.SetupInformation.ConfigurationFile;

            return AppDomain.CreateDomain("DiscoveryRegion", evidence, setup);
        }
    }
}
