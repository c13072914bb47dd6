/*
 * Resolves assembly load requests that the runtime cannot satisfy by matching them against DLLs
 * registered from probing directories. AddProbingPath scans a directory, plus its x64 or x86
 * subfolder matching the process bitness, reads each file's assembly identity and registers it
 * unless an equivalent entry already exists. OnAssemblyResolve has the AssemblyResolve handler
 * signature and tries three things in turn: an already loaded assembly with the same full name, an
 * exact registered match, and then the highest registered version with the same simple name. The
 * registered list is the state shared by both paths, so a path must be added before requests for
 * its assemblies arrive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using NLog;
using Evvovik.DeviceManager.Common.Tools.Extensions;

namespace Evvovik.DeviceManager.Modularity
{
    internal class AssemblyResolveHelper
    {
        private static AssemblyResolveHelper? _instance;


        protected static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Registered candidates in the order they were added. Lookups take the first match, and
        /// AddAssembly keeps equivalent identities out of the list.
        /// </summary>
        private readonly IList<AssemblyInfo> _probingRegistrarAssemblies;
        private static readonly object SyncRoot = new();

        /// <summary>
        /// Lazily creates one shared instance. The unlocked check skips the lock once the instance
        /// exists, and the ??= inside the lock stops two racing first callers from each creating
        /// one. The constructor is public, so instances made directly get their own list.
        /// </summary>
        public static AssemblyResolveHelper GetInstance()
        {
            if (_instance is not null) return _instance;
            
            lock (SyncRoot)
            {
                _instance ??= new AssemblyResolveHelper();
            }
            

            return _instance;
        }


        public AssemblyResolveHelper()
        {
            _probingRegistrarAssemblies = new List<AssemblyInfo>();
        }

        internal Assembly? OnAssemblyResolve(object? sender, ResolveEventArgs args)
        {
            // Satellite resource requests are declined without probing. Returning null tells the
            // runtime this handler did not find the assembly.
            if (args.Name.Contains(".resources"))
            {
                return null;
            }

            Logger.Debug($"Trying to load {args.Name}");

            // The full-name comparison is exact, so a loaded Foo 1.0 does not satisfy a request
            // for Foo 2.0.
            var loadedAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName == args.Name);
            if (loadedAssembly is not null)
            {
                Logger.Debug($"Found already loaded {args.Name}");
                return loadedAssembly;
            }

            Logger.Debug($"Trying to load {args.Name} from probing paths");

            // If the request carries a version, the whole full name must match, including version,
            // culture and token. Without a version, the simple name is enough, so "Foo" matches
            // the first registered Foo of any version.
            var requestedAssembly = new AssemblyName(args.Name);
            // full match
            var probingAssemblyMatch = _probingRegistrarAssemblies.FirstOrDefault(a =>
                requestedAssembly.Version != null ? a.AssemblyName.FullName == requestedAssembly.FullName : a.AssemblyName.Name == requestedAssembly.Name);
            if (probingAssemblyMatch is not null)
            {
                Logger.Debug($"Loading {args.Name} from probing path {probingAssemblyMatch.FileName}");
                return Assembly.LoadFrom(probingAssemblyMatch.FileName);
            }

            // search by name and highest version
            AssemblyInfo? searchMaxVersion = _probingRegistrarAssemblies
                .Where(it => it.AssemblyName.Name == requestedAssembly.Name)
                .OrderByDescending(it => it.AssemblyName.Version)
                .FirstOrDefault();

            // This is the fallback when nothing matches exactly. For example, a request for Foo
            // 2.0 when Foo 1.0 and Foo 1.5 are registered loads 1.5, and a higher registered
            // version can also be returned.
            if (searchMaxVersion is not null)
            {
                Logger.Debug(
                    "Requested {requested} and giving version {version} from path {given}",
                    args.Name, searchMaxVersion.AssemblyName.Version, searchMaxVersion.FileName);
                return Assembly.LoadFrom(searchMaxVersion.FileName);
            }

            return null;
        }

        public void AddProbingPath(string path)
        {
            foreach (var assembly in ProbeDirectory(path))
            {
                AddAssembly(assembly);
            }
        }

        /// <summary>
        /// The iterator is deferred, so directory enumeration, including any exception for a
        /// missing path, happens inside AddProbingPath's loop. Union removes repeated path strings.
        /// </summary>
        private static IEnumerable<AssemblyInfo> ProbeDirectory(string path)
        {
            IEnumerable<string> dlls = Directory.EnumerateFiles(path, "*.dll");
            string pathArch = Path.Combine(path, Environment.Is64BitProcess ? "x64" : "x86");
            if (Directory.Exists(pathArch))
            {
                IEnumerable<string> dllsArch = Directory.EnumerateFiles(pathArch, "*.dll");
                dlls = dlls.Union(dllsArch);
            }

            foreach (string fileName in dlls)
            {
                AssemblyInfo assembly;
                // Files that are not managed assemblies, such as native DLLs, throw
                // BadImageFormatException and are skipped.
                try
                {
                    assembly = new AssemblyInfo(fileName);
                }
                catch (BadImageFormatException)
                {
                    continue;
                }

                yield return assembly;
            }
        }


        private void AddAssembly(AssemblyInfo assembly)
        {
            // Entries without a public key token count as duplicates by simple name alone, so a
            // second unsigned Foo of any version is dropped. Signed entries are compared by full
            // name, so different signed versions can coexist. Because duplicates are never added,
            // SingleOrDefault finds at most one match.
            AssemblyInfo? dupNameCheck = assembly.AssemblyName.GetPublicKeyToken().IsNullOrEmpty()
                ? _probingRegistrarAssemblies
                    .Where(it => it.AssemblyName.GetPublicKeyToken().IsNullOrEmpty())
                    .SingleOrDefault(it => it.AssemblyName.Name == assembly.AssemblyName.Name)
                : _probingRegistrarAssemblies.SingleOrDefault(
                    it => it.AssemblyName.FullName == assembly.AssemblyName.FullName);

            if (dupNameCheck != null)
            {
                // The first registration wins, and the later file is only logged.
                Logger.Trace("Duplicate assemblies: Assembly1: '{0}'  -  Assembly2: '{1}'",
                    dupNameCheck.FileName, assembly.FileName);
                return;
            }

            _probingRegistrarAssemblies.Add(assembly);
        }

        private class AssemblyInfo
        {
            public AssemblyInfo(string fileName)
            {
                // Reads the identity from the file's metadata, which throws
                // BadImageFormatException for non-managed files.
                var asmName = AssemblyName.GetAssemblyName(fileName);
                AssemblyName = new AssemblyName(asmName.FullName);
                FileName = fileName;
            }

            public string FileName { get; }
            public AssemblyName AssemblyName { get; }
        }
    }
}
