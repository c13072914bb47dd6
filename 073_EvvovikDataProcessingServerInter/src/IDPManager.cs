using System;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;

namespace Evvovik.DataProcessing.Server.Interfaces
{
    /// <summary>
    /// The chanin builder is the access point for accessing the available components.
    /// This interface supports the aggregation and initialization of the filter chain.
    /// </summary>
    public interface IDPManager : IDisposable
    {
        /// <summary>
        /// Gets or sets the base directory for the location where the workers are supposed to use.
        /// </summary>
        string BaseDirectory { get; set; }

        /// <summary>
        /// Gets or sets the system options; needed for saving the image.
        /// </summary>
        SystemOptions SystemOptions { get; set; }

        /// <summary>
        /// The chain builder holds the whole chain: 
        ///     source component, 
        ///     sink components and intermdeidate filters  
        /// </summary>
        IDPChainBuilder ChainBuilder { get; }
        /// <summary>
        /// The gloabl meta data are the access points for system wide meta-information, e.g. protocol, video or activity.
        /// </summary>
        Tools.DPMetaDataStorage.DPMetaDataStorage GlobalMetaData { get; }

        /// <summary>
        /// Gets or sets a value indicating whether image reorder is active..
        /// </summary>
        bool ImageReorderActive { get; set; }

        /// <summary>
        /// Gets the language manager.
        /// </summary>
        IDPLanguageManager LanguageManager { get; }

        /// <summary>
        /// Gets the ressource checker, which might be used to check disk space, free memory, etc
        /// </summary>
        IDPRessourceChecker RessourceChecker { get; }

        /// <summary>
        /// Gets or sets a value indicating whether wait for recording begin.
        /// </summary>
        bool WaitForRecordingBegin { get; set; }

        /// <summary>
        /// Acknowledges the specific file name.
        /// </summary>
        /// <param name="fileName">File name of the acknowledged file </param>
        void Acknowledge( string fileName );

        /// <summary>
        /// Signals dow/complete event. useful if a new reconstruction is triggered while another one is still running.
        /// </summary>
        void DataComplete();

        /// <summary>
        /// Deletes old log files in the given location that match the prefix and are older than
        /// daysToKeep days.
        /// </summary>
        void DeleteOldLog(string where, int daysToKeep, string fileNamePrefix);

        /// <summary>
        /// Retrieves the status handler, which is stored within the resources.
        /// </summary>
        /// <returns>The corresponding IDPStatusHandler DP status handler</returns>
        IDPStatusHandler GetStatusHandler();

        /// <summary>
        /// Initializes the system within the configuration speficied by the XML order, which is an entire chain configuration.
        /// This method triggers a (asynchronously) configuration of the chain, e.g. input specification, output specification, process specification and all internmediate filters used for the chain.
        /// </summary>
        /// <param name="order">Chain configuration</param>
        void Initialize( IDPOrder order );

        /// <summary>
        /// Processes a specific dataObject in order to start/trigger the filter ain
        /// </summary>
        /// <param name="dataObject"> Data object to process </param>
        void ProcessDataObject( IDPDataObject dataObject );

        /// <summary>
        /// Processes a udp package.
        /// </summary>
        /// <param name="dataPackage">Data of Package.</param>
        /// <param name="type">Type of Package.</param>
        /// <param name="fileName">File name of Package</param>
        void ProcessDataPackage(byte[] dataPackage, PackageType type, string fileName);

        /// <summary>
        /// Performs a release of the filter chain, e.g. important to finish filechains
        /// </summary>
        void Release();

        /// <summary>
        /// Triggers the reset of the filterchain.
        /// </summary>
        /// <param name="order">Chain configuration</param>
        void Reset(IDPOrder order);

        /// <summary>
        /// Sets a prerequisites for status messages.
        /// </summary>
        /// <param name="dataPackage">Data of Package.</param>
        /// <param name="type">Type of Package.</param>
        /// <param name="fileName">File name of Package</param>
        void SetPrerequisite(byte[] dataPackage, PackageType type, string fileName);
        /// <summary>
        /// Performs the stop, i.e. stops all filters and implicitly the chain by communication to its containing filter helpers.
        /// </summary>
        void Stop();

        /// <summary>
        /// Shuts the application down.
        /// </summary>
        /// <param name="delay">Delay in ms before shutting down.</param>
        void Shutdown(int delay);

        /// <summary>
        /// Enables or disables gpu processing, if available
        /// </summary>
        /// <param name="state">True to enable, false to disable</param>
        void EnableGPU(bool state);

    }
}
