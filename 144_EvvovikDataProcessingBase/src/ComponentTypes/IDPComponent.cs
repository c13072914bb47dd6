/*
 * Contract for a processing component in a chain. It is initialized with a name, XML configuration
 * and global metadata, then receives objects through ProcessDataObject. It keeps the next
 * components added with RegisterNextComponent and is told through DataComplete when a caller has
 * no more data. Lifecycle, progress and errors are reported through its events.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;


namespace Evvovik.DataProcessing.Base.ComponentTypes
{
    /// <summary>
    /// IDPComponent
    /// </summary>

    public interface IDPComponent
    {
        event EventHandler<IErrorMessage> Error;

        event EventHandler Initialized;

        event EventHandler<double> Progress;

        event EventHandler DataCompleted;

        event EventHandler Released;

        event EventHandler Stopped;

        void CountInputChannels();
        void DataComplete(IDPComponent caller);
        XElement GetConfiguration();
        List<IDPComponent> GetNextComponents();
        string GetUniqueName();
        void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData);
        void ProcessDataObject(IDPComponent caller, object dataObject);
        void RegisterNextComponent(IDPComponent nextComponent);
        void Release();
        void Stop();
    }
}
