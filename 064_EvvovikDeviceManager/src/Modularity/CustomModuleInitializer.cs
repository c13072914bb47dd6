/*
 * Creates modules through the IoC container and lets each one register its types. Modules that
 * succeed are kept for two later passes over the same list, OnInitialized and then Run, in the
 * order they were initialized. Failures are logged and swallowed per module, so one broken module
 * does not stop the others. Only modules passed to Initialize before a pass takes part in it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using JetBrains.Annotations;
using Prism.Modularity;
using Evvovik.DeviceManager.API.Internal.Modularity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Modularity;
using IModule = Evvovik.DeviceManager.API.V1.Common.Modularity.IModule;

namespace Evvovik.DeviceManager.Modularity
{
    /// <summary>
    /// Modularity solution similar to Prism ModuleInitializer
    /// </summary>
    public class CustomModuleInitializer : IModuleInitializer
    {
        private readonly ILogger _log;
        private readonly IIoCContainer _ioCContainer;
        /// <summary>
        /// Holds the modules that were created and whose RegisterTypes completed, in the order
        /// Initialize received them.
        /// </summary>
        private readonly IList<IModule> _modules = new List<IModule>();

        [UsedImplicitly]
        public CustomModuleInitializer(ILoggerFactory loggerFactory, IIoCContainer container)
        {
            this._ioCContainer = container;
            this._log = loggerFactory.GetLogger(this.GetType());
        }

        /// <summary>
        /// Initializes the specified module.
        /// </summary>
        /// <param name="moduleInfo">The module to initialize</param>
        public void Initialize(IModuleInfo moduleInfo)
        {
            if (moduleInfo is null)
            {
                throw new ArgumentNullException("moduleInfo");
            }

            // If CreateModule or RegisterTypes throws, the error message and one level of inner
            // message are logged and the module is not kept. It then takes no part in
            // OnInitialized or Run, although some of its types may already be registered.
            try
            {
                var module = this.CreateModule(moduleInfo);
                _log.Info("Module '" + moduleInfo.ModuleName + "' created successfully.");
                // A null module is not kept, so it takes no part in the later passes.
                if (module != null)
                {
                    module.RegisterTypes(_ioCContainer);
                    _log.Info("Types for module '" + moduleInfo.ModuleName + "' registered successfully.");
                    _modules.Add(module);
                }
            }
            catch (Exception ex)
            {
                this._log.Error("Initialization of module '" + moduleInfo.ModuleName + "' failed");
                this._log.Error(ex.Message);
                if (ex.InnerException != null)
                {
                    this._log.Error(ex.InnerException.Message);
                }
            }
        }

        [SuppressMessage("Sonar.CodeSmell", "S112:General exceptions should never be thrown", Justification = "Required")]
        public void OnInitialized()
        {
            // Each module's exception is logged with the exception itself, and the loop goes on to
            // the next module.
            foreach (var module in _modules)
            {
                try
                {
                    module.OnInitialized(_ioCContainer);
                    _log.Info($"Module '{module.GetType()}' initialized successfully.");
                }
                catch (Exception ex)
                {
                    this._log.Error($"Calling OnInitialized() method of module '{module.GetType()}' failed", ex);
                }
            }
        }

        [SuppressMessage("Sonar.CodeSmell", "S112:General exceptions should never be thrown", Justification = "Required")]
        public void Run()
        {
            // As in OnInitialized, a failing Run is logged and the remaining modules still run.
            foreach (var module in _modules)
            {
                try
                {
                    module.Run(_ioCContainer);
                }
                catch (Exception ex)
                {
                    this._log.Error($"Calling Run method of module '{module.GetType()}' failed", ex);
                }
            }
        }

        /// <summary>
        /// Load the module using the moduleInfo.
        /// </summary>
        /// <param name="moduleInfo">Module information</param>
        /// <returns>A device manager module</returns>
        protected virtual IModule CreateModule(IModuleInfo moduleInfo)
        {
            if (moduleInfo is null)
            {
                throw new ArgumentNullException("moduleInfo");
            }

            // Resolves by the info's ModuleType, which the catalog sets to the type's
            // assembly-qualified name.
            return this.CreateModule(moduleInfo.ModuleType);
        }

        /// <summary>
        /// Main method to create a module using the container.
        /// </summary>
        /// <param name="typeName">The module type name.</param>
        /// <returns>A registered IModule wich was initiated by the container.</returns>
        protected IModule CreateModule(string typeName)
        {
            // Type.GetType returns null for an unknown name, which becomes a
            // ModuleInitializeException that Initialize logs. The container builds the module and
            // injects its constructor dependencies, and the cast throws when the resolved object
            // is not an IModule.
            Type moduleType = Type.GetType(typeName);

            if (moduleType is null)
            {
                throw new ModuleInitializeException(
                                                    string.Format(
                                                                  CultureInfo.CurrentCulture,
                                                                  "Failed to get type"));
            }
            return (IModule)_ioCContainer.Resolve(moduleType);
        }
    }
}
