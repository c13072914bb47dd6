/*
 * Static factory that builds manager and order objects and hands them back only through the
 * IDPManager and IDPOrder interfaces.
 */
using Evvovik.DataProcessing.Server.Interfaces;
using System;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Server.DPManager;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;

namespace Evvovik.DataProcessing.Server.DPManagerFactory
{
    public class DPManagerFactory
    {
        public static IDPManager Create(SystemOptions sysopts, bool waitForDeviceProgram, Boolean initStatusHandler)
        {
            return new DPManager.DPManager(sysopts, waitForDeviceProgram, initStatusHandler);
        }

        public static IDPManager Create(SystemOptions sysopts, string chainBuilderCatalogPath)
        {
            return new DPManager.DPManager(sysopts, chainBuilderCatalogPath);
        }

        public static IDPOrder CreateFileOrder (string configurationName, string xmlFilePath) {
            // The third constructor argument is always false here, whereas ConvertFromChain lets
            // the caller choose it.
            return new DPFileOrder(configurationName, xmlFilePath, false);
        }

        /// <summary>
        /// Builds the order from chain XML passed as a string rather than from a file path;
        /// createChainGraph is true when omitted.
        /// </summary>
        public static IDPOrder ConvertFromChain (string configName, string chainXML, Boolean createChainGraph = true)
        {
            return new DPOrder(configName, chainXML, createChainGraph);
        }
    }
}
