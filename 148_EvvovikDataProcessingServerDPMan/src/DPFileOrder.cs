using System.IO;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DataProcessing.Server.DPManager
{
    /// <summary>
    /// specifies which DPPipeline is to find where and to apply to which listOfRawFiles given a drive
    /// </summary>
    public class DPFileOrder : DPOrder
    {
        /// <summary>
        /// CTor
        /// </summary>
        /// <param name="configurationName">the internal name of the pipeline within the dp kernel</param>
        /// <param name="xmlFilePath">a normal file path to define which pipeline is to be used - overrides configurationName</param>
        /// <param name="createChainGraph">if true, a chain graph will be created in case of errors</param>
        public DPFileOrder(string configurationName, string xmlFilePath, bool createChainGraph = false)
        {
            var logger = new Logger("DPFileOrder");
            logger.Debug("Using xml path: {0}", xmlFilePath);

            ConfigurationName = configurationName;

            // The whole file is read here, so a missing or unreadable path throws out of the
            // constructor. Encoding is taken from a byte order mark if present. Only the contents
            // are kept, not the path.
            using (var fileAcc = new StreamReader(xmlFilePath, true))
            {
                XMLConfiguration = fileAcc.ReadToEnd();
            }

            // Set after the file read, so it is never assigned when reading fails.
            CreateChainGraph = createChainGraph;
        }
    }
}
