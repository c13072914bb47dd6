using System;
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Server.Interfaces
{
    /// <summary>
    /// The chain configuration manager is used for the acess and initialization of the chain.
    /// The chian consists of three kinds of components:
    /// <list type="bullet">
    ///    <item>An inputstream, e.g. the endpoint to read from</item>
    ///    <item>An output stream, e.g. the endpoint to write to</item>
    ///    <item>Intermediate filters: e.g. between input and output there are serveral filters performing necessary conversion, processing, calculating, etc.</item>
    /// </list>
    /// With <see cref="Initialize"/> all necessay components might be initilized including the corresponding chain configuration such that a (non-linear) directed acyclic graph is built.
    /// Special conditions are handled such that merge condition on multiple inputs are processed.
    /// </summary>
    public interface IDPChainBuilder : IDisposable
    {
        /// <summary>
        /// Gets or sets the catalogue path that is checked for available components containing the plugins, e.g. in chain building as well as in status handling
        /// </summary>
        string CatalogPath { get; set; }

        /// <summary>
        ///  Contains all used components (state changes, new data, progress) Key= UID Value= stati, progress, etc.
        /// </summary>
        Dictionary <string, IDPComponent> Chain { get;  }

        /// <summary>
        /// Gets or sets the meta data of the current process, e.g. UID, Activity, VoiceText, etc.
        /// </summary>
        DPMetaDataStorage GlobalMetaData { get; set; }

        /// <summary>
        /// Configuration creator for building the chain configuration description.
        /// </summary>
        IDPConfigCreator ConfigCreator { get; }

        /// <summary>
        /// Reference to the source node of the chain.
        /// </summary>
        IDPComponent StartComponent { get; }

        /// <summary>
        /// Returns a list of all components available. The list is compiled by plugin dll(s) in the folder with Catalog Path exporting IDPNetworkComponent instances.
        /// </summary>
        List<IDPComponent> GetAvailComponents();

        /// <summary>
        /// Creates the filter chain with all available/necessary parameters and components according to the configuration <paramref name="chainConfig"/>.
        /// The filter chaina is initialized and ready for data processing as soon as the messages Initialized from all components will appear (aggregated by status handler)
        /// </summary>
        /// <param name="chainConfig">Chain configuration describing the types, uids and connection of all necessary components</param>
        /// <exception cref="System.NotSupportedException">Thrown if GlobalMetaData is null</exception>
        void Initialize( IChainConfig chainConfig );

        /// <summary>
        /// Cancels the current processing and configures a new processing chain with all available/necessary parameters and components.
        /// The filter chain is initialized and ready for data processing as soon as the messages Initialized from all components will appear (aggregated by status handler)
        /// </summary>
        void Reset(IChainConfig chainConfig);

        /// <summary>
        /// Registers a handler for data congestion notification.
        /// The notification is triggered if a data item is requested from the source component of the filter chain.
        /// </summary>
        /// <param name="handler">Event handler with interface (object sender, DataAvailableEventArgs args). 
        /// The event arguments specify the type of available output and the interface for requesting the data and metadata</param>
        void RegisterOnDataAvailable( EventHandler<DataAvailableEventArguments> handler);

        /// <summary>
        /// Registers a handler for status notification if the processing has finished all incoming and processed data. No furhter data availability will be informed.
        /// Usefull for stateful processing such that DataComplete indicates all input files processed. 
        /// </summary>
        void RegisterOnDataCompleteHandler(EventHandler handler);

        /// <summary>
        /// Registers a handler for error messages taking place in the chain handling and/or the used plugins
        /// </summary>
        void RegisterOnErrorHandler(EventHandler<IErrorMessage> handler);

        /// <summary>
        /// Registers a handler for completition of the initialization of all components used
        /// </summary>
        void RegisterOnInitializedHandler( EventHandler handler);

        /// <summary>
        /// Registers a handler for progress information of the all components
        /// </summary>
        void RegisterOnProgressHandler(EventHandler<double> handler);

        /// <summary>
        /// Registers a handler for completition of the release of all components used
        /// </summary>
        void RegisterOnReleasedHandler(EventHandler handler);

        /// <summary>
        /// Registers a handler for adding to stop chain maintaining: Release will take place allover if last component is stopped
        /// </summary>
        void RegisterOnStoppedHandler(EventHandler handler);
    }
}
