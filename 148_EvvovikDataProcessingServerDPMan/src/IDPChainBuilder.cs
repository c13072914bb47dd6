/*
 * Describes a disposable set of processing components keyed by string, with one start component
 * and a list of available components. It carries global metadata and a catalog path, and
 * Initialize takes the global scheme parameters. Callers attach their handlers for data,
 * completion, error, initialization, progress, release and stop events through the Register
 * methods.
 */
using System;
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Server.DPManager
{
    public interface IDPChainBuilder : IDisposable
    {
        Dictionary<string, IDPComponent> Chain { get; }
        IDPComponent StartComponent { get; }
        List<IDPComponent> GetAvailComponents();
        DPMetaDataStorage GlobalMetaData { get; set; }
        string CatalogPath { get; set; }
        void Initialize(SchemeGlobalParams globalParams);
        void RegisterOnDataAvailable(EventHandler<DataAvailableEventArguments> handler);
        void RegisterOnDataCompleteHandler(EventHandler handler);
        void RegisterOnErrorHandler(EventHandler<IErrorMessage> handler);
        void RegisterOnInitializedHandler(EventHandler handler);
        void RegisterOnProgressHandler(EventHandler<double> handler);
        void RegisterOnReleasedHandler(EventHandler handler);
        void RegisterOnStoppedHandler(EventHandler handler);
    }
}
