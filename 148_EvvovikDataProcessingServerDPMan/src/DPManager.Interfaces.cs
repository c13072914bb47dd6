using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Server.Interfaces;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;

namespace Evvovik.DataProcessing.Server.DPManager
{
    /// <summary>
    /// Members of IDPManager (Server.Interfaces) beyond the in-process API of DPManager
    /// </summary>
    public partial class DPManager
    {
        /// <summary>
        /// Initializes a new instance with system options (server mode)
        /// </summary>
        public DPManager(SystemOptions sysopts, bool waitForDeviceProgram, bool initStatusHandler)
            : this(waitForDeviceProgram, initStatusHandler)
        {
            this.SystemOptions = sysopts;
        }

        /// <summary>
        /// Initializes a new instance with system options and the plug-in folder of the chain builder
        /// </summary>
        public DPManager(SystemOptions sysopts, string chainBuilderCatalogPath)
            : this(false, new DPStatusHandler(), new DPChainBuilder(chainBuilderCatalogPath, null))
        {
            this.SystemOptions = sysopts;
        }

        public SystemOptions SystemOptions { get; set; }

        bool IDPManager.WaitForRecordingBegin
        {
            get { return this.WaitForDeviceProgram; }
            set { this.WaitForDeviceProgram = value; }
        }

        void IDPManager.Initialize(IDPOrder order)
        {
            this.Initialize(order);
        }

        void IDPManager.Release()
        {
            this.Release();
        }

        void IDPManager.Stop()
        {
            this.Stop();
        }

        public void DeleteOldLog(string where, int daysToKeep, string fileNamePrefix)
        {
            var oldest = DateTime.Now.AddDays(-daysToKeep);
            foreach (var file in new DirectoryInfo(where).GetFiles(fileNamePrefix + "*").Where(f => f.LastWriteTime < oldest))
            {
                _logger.Info("Deleting old log file {0}", file.FullName);
                file.Delete();
            }
        }

        public void Shutdown(int delay)
        {
            _logger.Info("Shutdown in {0} ms", delay);
            Task.Delay(delay).ContinueWith(t => Environment.Exit(0));
        }

        public void EnableGPU(bool state)
        {
            _globalMetaData.SetMetaData("Global_GPU_Disabled", !state);
        }
    }
}
