using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Linq;
using System.Reflection;

using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.ComponentTypes;
using System.Collections;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Server.Interfaces;

namespace Evvovik.DataProcessing.Server.DPManager
{
    /// <summary>
    /// The DataProcessingChainBUilder uses the MEF and the specified
    /// configuration file to build a chain of DataProcessing components.
    /// For each component, the corresponding class config file is passed,
    /// including relevant meta data (if any was specified in the 
    /// configuration file)
    /// </summary>
    public partial class DPChainBuilder : IDPChainBuilder, IDisposable
    {
        /// <summary>
        /// Plug-ins declaring a ReqVersion above this value are never matched. For example, a
        /// plug-in with ReqVersion 2 is ignored.
        /// </summary>
        private const Int32 DPRequiredVersion = 1;

        /// <summary>
        /// List of available process components. The MEF populates this list
        /// with all instances of IDPComponent found in the specified plugin
        /// folder.
        /// </summary>
        [ImportMany(typeof(IDPComponent), RequiredCreationPolicy = CreationPolicy.NonShared)]
        private IEnumerable<Lazy<IDPComponent, IDPComponentMetadata>> _availComponents;

        private CompositionContainer _container;
        private IDPComponent _startComponent;
        private Dictionary<string, IDPComponent> _chain;
        private Logger _logger;

        private EventHandler _initializedHandler;
        private EventHandler _stoppedHandler;
        private EventHandler _dataCompleteHandler;
        private EventHandler<double> _progressHandler;
        private EventHandler<IErrorMessage> _errorHandler;
        private EventHandler _releasedHandler;
        private EventHandler<DataAvailableEventArguments> _dataAvailableHandler;

        string _catalogPath;
        /// <summary>
        /// The default plug-in folder is "Plugins" under the application base directory.
        /// </summary>
        public DPChainBuilder(DPMetaDataStorage globalMetaData = null)
        {
            _logger = new Logger("DPChainBuilder");
            GlobalMetaData = globalMetaData;
            string workPath = AppDomain.CurrentDomain.BaseDirectory;
            _catalogPath = Path.Combine(workPath, "Plugins");
            IgnoreInitializationError = false;
        }

        public IDPComponent StartComponent
        {
            get
            {
                return _startComponent;
            }
        }

        public DPMetaDataStorage GlobalMetaData { get; set; }
        public Dictionary<string, IDPComponent> Chain
        {
            get
            {
                return _chain;
            }
        }

        public string CatalogPath
        {
            get
            {
                return _catalogPath;
            }
            set
            {
                // Only paths set here are checked. The default from the constructor is first
                // checked when Initialize builds the catalog.
                if (!Directory.Exists(value))
                {
                    _logger.Fatal("Plugin Path {0} not found!", value);
                    throw new DirectoryNotFoundException(string.Format("Plugin Path {0} not found!", value));
                }
                _catalogPath = value;
            }
        }

        public bool IgnoreInitializationError { get; set; }

        /// <summary>
        /// Represents a component and its successors
        /// </summary>

        public class ComponentLink
        {
            /// <summary>
            /// Name of the link, usually a GUID
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Name of the class being used for this link
            /// </summary>
            public string Classname { get; set; }

            /// <summary>
            /// Sorted list of successors
            /// Sorting is currently unused, but might become usefull in the future
            /// </summary>
            public SortedSet<string> Successors { get; set; }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                var cl2 = obj as ComponentLink;
                if (cl2 == null)
                {
                    return false;
                }
                return EqualsNotNull(cl2);
            }

            private bool EqualsNotNull(ComponentLink cl2)
            {
                var cl1 = this;
                if (
                        cl1.Name != cl2.Name
                    ||  cl1.Classname != cl2.Classname
                )
                {
                    return false;
                }
                // SetEquals ignores order, so successors listed in a different order still compare
                // equal.
                return cl1.Successors.SetEquals(cl2.Successors);
            }
        }

        public class ChainGraphStructure
        {
            /// <summary>
            /// Basic start component
            /// </summary>
            public string FilterChainStartComponent { get; set; }
            /// <summary>
            /// the list of graph links
            /// </summary> 
            public Dictionary<string, ComponentLink> FilterChainGraphLinks { get; set; }

            public override bool Equals(object obj)
            {
                var cgs2 = obj as ChainGraphStructure;
                if (cgs2 == null)
                {
                    return false;
                }
                bool error;
                return EqualsNotNull(cgs2, out error);
            }

            /// <summary>
            /// error is set only when one side maps a key to a null link. Equal counts, plus every
            /// key of this graph being found in the other, imply both graphs have the same key set.
            /// The start component name is compared exactly, while link names were lower-cased when
            /// the graph was built.
            /// </summary>
            public bool EqualsNotNull(ChainGraphStructure cgs2, out bool error)
            {
                error = false;
                ChainGraphStructure cgs1 = this;
                if ((object)cgs1 == (object)cgs2)
                {
                    return true;
                }
                // Quick check for simple cases
                if (
                        cgs1.FilterChainStartComponent != cgs2.FilterChainStartComponent
                    ||  cgs1.FilterChainGraphLinks.Count != cgs2.FilterChainGraphLinks.Count
                )
                {
                    return false;
                }

                foreach (var item1 in cgs1.FilterChainGraphLinks)
                {
                    var cl1 = item1.Value;
                    ComponentLink cl2;

                    // Item of cgs1 not found in cgs2
                    if (!cgs2.FilterChainGraphLinks.TryGetValue(item1.Key, out cl2))
                    {
                        return false;
                    }

                    // One is null, and the other isn't. Something is wrong
                    if (cl1 == null || cl2 == null)
                    {
                        error = true;
                        return false;
                    }

                    // This dispatches to ComponentLink.Equals, which compares name, class name and
                    // the successor sets.
                    if (!object.Equals(cl1, cl2))
                    {
                        return false;
                    }
                }
                return true;
            }

            // disable warning for "overrides Equals but not GetHashCode"
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }

        /// <summary>
        /// Creates a simplified view of a chain, containing the start components 
        /// and the successors of the components
        /// 
        /// Used to compare SchemeGlobalparams
        /// </summary>
        /// <param name="globalParams"></param>
        /// <returns></returns>
        public static ChainGraphStructure MakeChainGraphStructure(SchemeGlobalParams globalParams)
        {
            ChainGraphStructure rv = new ChainGraphStructure();
            rv.FilterChainStartComponent = globalParams.GetStartComponentName();
            rv.FilterChainGraphLinks = new Dictionary<string, ComponentLink>();

            foreach (XElement elmCurrent in globalParams.GetComponentList())
            {
                ComponentLink cl = new ComponentLink();

                // Save the current component in hashset
                cl.Name = elmCurrent.Attribute("name").Value.ToLowerInvariant();
                // Lower-casing makes names and successor references compare without regard to
                // case. Add throws if two components differ only in case.
                rv.FilterChainGraphLinks.Add(cl.Name, cl);

                // Class names keep their case, so "Filter" and "filter" count as different classes
                // when graphs are compared.
                cl.Classname = elmCurrent.Attribute("classname").Value;

                // Sort for easier comparison, possibly faster
                cl.Successors = new SortedSet<string>();

                // Get successors
                XElement successors = elmCurrent.Element("Successors");
                if (successors != null)
                {
                    foreach (var succ in successors.Elements("ChainElement"))
                    {
                        // ChainElement are found in lowercase, ignore case in comparison
                        cl.Successors.Add(succ.Value.ToLowerInvariant());
                    }
                }
            }

            return rv;
        }

        /// <summary>
        /// Manually disposes the container object in order to delete possibly
        /// disposable owned objects.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns the list of available components.
        /// </summary>
        /// <returns>The list.</returns>
        public List<IDPComponent> GetAvailComponents()
        {
            List<IDPComponent> compList = new List<IDPComponent>();

            // _availComponents is filled only by Initialize. Reading Value creates the export
            // instances.
            foreach (var comp in this._availComponents)
            {
                compList.Add(comp.Value);
            }

            return compList;
        }

        /// <summary>
        /// Initializes the DataProcessingChainBuilder with the specified scheme
        /// parameters. Called by a DataProcessingChain instance whenever a new chain is
        /// needed.
        /// </summary>
        /// <param name="globalParams"></param>
        public void Initialize(SchemeGlobalParams globalParams)
        {
            // The chain is rebuilt on every call, and its keys ignore case. Components are stored
            // under lower-case names, but the linking pass and the start lookup use names exactly
            // as written in the scheme, so the comparer is what makes those lookups succeed.
            _chain = new Dictionary<string, IDPComponent>(StringComparer.InvariantCultureIgnoreCase);

            DirectoryCatalog directoryCatalog;

            { // Setup plugins
                try
                {
                    directoryCatalog = new DirectoryCatalog(_catalogPath);
                }
                catch (DirectoryNotFoundException e)
                {
                    _logger.Error("Initialize: Directory \"{0}\" not found: \"{1}\"", _catalogPath, e.Message);
                    throw;
                }

                _logger.Info("Looking for components in directory '{0}'", directoryCatalog.FullPath);
            }

            try
            {
                // ComposeParts fills _availComponents. If plug-in types cannot be loaded, each
                // loader exception is logged before the exception is rethrown.
                this._container = new CompositionContainer(directoryCatalog);

                //Fill the available components
                this._container.ComposeParts(this);
            }
            catch (ReflectionTypeLoadException typeLoadException)
            {
                _logger.Error("Error during composing Parts:");

                foreach (Exception loaderException in typeLoadException.LoaderExceptions)
                {
                    _logger.Error(loaderException.Message);
                }

                throw;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                throw;
            }

            // Reading Value creates an instance of every discovered export, because the import
            // requires non-shared parts. This happens even for plug-ins the scheme never uses.
            foreach (Lazy<IDPComponent, IDPComponentMetadata> comp in _availComponents)
            {
                Assembly assembly = Assembly.GetAssembly(comp.Value.GetType());

                _logger.Info($"{comp.Metadata.ComponentType.Name} - Rev. {assembly.GetName().Version.Build}");
            }

            //Create the chain we use for data processing.
            {
                //we iterate over all components found in the config file.
                foreach (XElement component in globalParams.GetComponentList())
                {
                    string name = component.Attribute("name").Value;

                    //the classname can be a FQCN (Fully Qualified ClassName)
                    //  e.g. Components.DRTR81.Acquisition.TMSiOSSClient
                    //or it just can be a classname
                    //  TMSiOSSClient.TMSiOSSClient
                    //but in both cases it should be unambigious
                    string className = component.Attribute("classname").Value;

                    // This query is deferred and runs again for Count(), Any(), the foreach and
                    // First(). A class name matches either the short or the full type name,
                    // ignoring case. Types whose ReqVersion exceeds DPRequiredVersion are left
                    // out, so such a plug-in is reported as not found rather than as too new.
                    var matchedTypes = from availComp in _availComponents
                                       where (
                                        availComp.Metadata.ComponentType.Name.ToLowerInvariant() == className.ToLowerInvariant() || availComp.Metadata.ComponentType.FullName.ToLowerInvariant() == className.ToLowerInvariant()
                                       )
                                       && availComp.Metadata.ReqVersion <= DPRequiredVersion
                                       select availComp.Metadata.ComponentType;

                    // Two plug-ins with the same short name in different namespaces land here.
                    // Naming the class by its full name selects just one of them.
                    if (matchedTypes.Count() > 1)
                    {
                        StringBuilder strNamespaces = new StringBuilder();
                        var first = true;
                        foreach (var match in matchedTypes)
                        {
                            if (!first)
                            {
                                strNamespaces.Append(", ");
                            }

                            strNamespaces.Append(match.FullName);

                            first = false;
                        }
                        throw new DataProcessingException(String.Format("Classname '{0}' is ambigious! The class exists in the following namespaces: {1}"
                        + " Context: name=\"{2}\""
                        , className, strNamespaces.ToString(), name));
                    }
                    else if (!matchedTypes.Any())
                    {
                        // A missing class is also sent to the error handler before the exception
                        // is thrown. The ambiguous case above only throws.
                        var exc = new DataProcessingException(string.Format("Cannot find component class {0}"
                            + " Context: name=\"{1}\""
                            , className
                            , name
                        ));

                        _logger.Fatal(exc.Message);
                        _errorHandler?.Invoke(sender: this, e: new ErrorMessage(exc, LogLevel.FATAL));

                        throw exc;
                    }

                    Type selType = matchedTypes.First();

                    //initialize the DPComponent and the Child Components, depending on the Type of the Component
                    _logger.Info("Initializing DPComponent {0}", name);

                    // The chain uses a fresh instance created by Activator rather than the MEF
                    // export, so the type needs a public parameterless constructor and none of its
                    // imports are satisfied.
                    var comp = (IDPComponent)Activator.CreateInstance(selType);

                    // Handlers are attached before Initialize so that events raised during
                    // initialization already reach the registered listeners.
                    if (_initializedHandler != null)
                        comp.Initialized += _initializedHandler;

                    if (_stoppedHandler != null)
                        comp.Stopped += this._stoppedHandler;

                    if (_dataCompleteHandler != null)
                        comp.DataCompleted += _dataCompleteHandler;

                    if (_progressHandler != null)
                        comp.Progress += _progressHandler;

                    if (_errorHandler != null)
                        comp.Error += _errorHandler;

                    if (_releasedHandler != null)
                        comp.Released += _releasedHandler;

                    // Only components that implement IDataSink expose DataAvailable.
                    if (comp is IDataSink && _dataAvailableHandler != null)
                        (comp as IDataSink).DataAvailable += _dataAvailableHandler;

                    //call the initialization function
                    bool compErrorOccurred = false;
                    IErrorMessage errorMessage = null;
                    EventHandler<IErrorMessage> initErrorHandler;

                    // Special error handling options
                    if (IgnoreInitializationError)
                    {
                        // Only possible if no error handling is required
                        try
                        {
                            comp.Initialize(name, component.Element("Params"), this.GlobalMetaData);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        // Only Error and Fatal severities mark the component as failed, and the
                        // last such message wins. Lower severities are only logged as warnings.
                        // The handler is removed after Initialize so later runtime errors are not
                        // counted as initialization failures.
                        initErrorHandler = new EventHandler<IErrorMessage>((sender, args) =>
                        {
                            if (args.Severity == LogLevel.ERROR || args.Severity == LogLevel.FATAL)
                            {
                                errorMessage = args;
                                compErrorOccurred = true;
                            }
                            _logger.Warn(args.ToString());
                        });

                        comp.Error += initErrorHandler;
                        comp.Initialize(name, component.Element("Params"), this.GlobalMetaData);
                        // Restore
                        comp.Error -= initErrorHandler;
                    }
                    // abort scheme upon error
                    if (compErrorOccurred)
                    {
                        DataProcessingException genericExc = new DataProcessingException(
                            string.Format("An error occurred while initializing {0}, exiting", name));

                        AggregateException aggExc = new AggregateException(genericExc, errorMessage.Exception);

                        _logger.Fatal(aggExc.Message);
                        _errorHandler?.Invoke(sender: this, e: new ErrorMessage(aggExc, LogLevel.FATAL));

                        throw (aggExc);
                    }

                    //save the initialized component in the chain
                    this._chain.Add(name.ToLowerInvariant(), comp);
                }

                //register the output components to its successors.
                //IMPORTANT: this will only work if the graph is directed.
                //If the graph is cyclic (with e.g. A->B->C->D->B), B will become initialized
                //and will recognize C as the next components, but not D, because D ist still
                //uninitialized
                foreach (XElement component in globalParams.GetComponentList())
                {
                    //shortcut for accessing all <ChainElement>-subtags
                    IEnumerable<XElement> chainElements = from chainelement in component.Descendants("ChainElement") select chainelement;

                    //iterate over all ChainElement-tags (this are all successing components of the component)
                    foreach (XElement targetComponent in chainElements)
                    {
                        //the tag exists
                        if (this._chain.ContainsKey(targetComponent.Value))
                        {
                            // This second pass runs only after every component exists, so a
                            // successor declared later in the scheme can still be linked.
                            // Descendants finds ChainElement tags at any depth under the
                            // component, not only under Successors. A successor name that is not
                            // in the chain aborts the build.
                            IDPComponent source = this._chain[component.Attribute("name").Value];
                            IDPComponent target = this._chain[targetComponent.Value];

                            //register component
                            source.RegisterNextComponent(target);
                        }
                        //the tag does not exist, the component was not initialized
                        else
                        {
                            throw new DataProcessingException(String.Format("Component {0} has not been initialized.", targetComponent.Value));
                        }
                    }
                }

                //find the component that should be used as the data starting point of the chain
                if (this._chain.ContainsKey(globalParams.GetStartComponentName()))
                {
                    // The start name is looked up ignoring case, like every key in the chain.
                    this._startComponent = this._chain[globalParams.GetStartComponentName()];
                }
                else
                {
                    throw new DataProcessingException(String.Format("Invalid start component {0}", globalParams.GetStartComponentName()));
                }
            }

            //Count the I/Os
            this._startComponent.CountInputChannels();
        }

        /// <summary>
        /// Each Register method replaces the previous handler rather than adding to it. A handler
        /// takes effect only for components created by a later Initialize.
        /// </summary>
        public void RegisterOnInitializedHandler(EventHandler handler)
        {
            this._initializedHandler = handler;
        }

        public void RegisterOnStoppedHandler(EventHandler handler)
        {
            this._stoppedHandler = handler;
        }

        public void RegisterOnDataCompleteHandler(EventHandler handler)
        {
            this._dataCompleteHandler = handler;
        }

        public void RegisterOnProgressHandler(EventHandler<double> handler)
        {
            this._progressHandler = handler;
        }

        public void RegisterOnErrorHandler(EventHandler<IErrorMessage> handler)
        {
            this._errorHandler = handler;
        }

        public void RegisterOnReleasedHandler(EventHandler handler)
        {
            this._releasedHandler = handler;
        }

        public void RegisterOnDataAvailable(EventHandler<DataAvailableEventArguments> handler)
        {
            this._dataAvailableHandler = handler;
        }

        /// <summary>
        /// Disposes the DataProcessingChainBuilder. normaly the MEF will dispose objects
        /// owned by this instance
        /// See also the Dispose in framework 4.5 CompositionContainer 
        /// http://msdn.microsoft.com/en-us/library/system.componentmodel.composition.hosting.compositioncontainer.dispose%28v=vs.110%29.aspx
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the composition container is released here. Components in the chain were
            // created outside it.
            if (disposing)
            {
                if (_container != null)
                {
                    _container.Dispose();
                    _container = null;
                }
            }
        }
    }
}
