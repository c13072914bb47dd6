namespace Evvovik.DataProcessing.Base.Definitions
{
    /// <summary>
    /// Beschreibt Einstellungen bzgl. der zur Verfügung stehenden Hardware
    /// </summary>
    public class SystemOptions
    {
        /// <summary>
        /// GPU Reconstruktion verfügbar und ausführbar?
        /// </summary>
        public bool GPUReconEnabled;

        /// <summary>
        /// In GB verfügbarer Speicher
        /// </summary>
        public double MemoryAvailableGB;

        /// <summary>
        /// In GB verfügbarer Gesamtspeicher
        /// </summary>
        public double TotalMemoryGB;

        public override string ToString()
        {
            // The text lists total memory before available memory, the reverse of the
            // constructor's argument order.
            return string.Format("SystemOptions\n\tGPU Enabled: {0}\n\tTotalMemory:{1}\n\tMemoryAvailable:{2}",
                GPUReconEnabled, TotalMemoryGB, MemoryAvailableGB);
        }

        public SystemOptions(double memAvail, double memTotal)
        {
            // The public constructor always enables GPU reconstruction.
            GPUReconEnabled = true;
            MemoryAvailableGB = memAvail;
            TotalMemoryGB = memTotal;
        }

        /// <summary>
        /// Leaves GPU reconstruction disabled and both memory values at zero.
        /// </summary>
        private SystemOptions()
        {
        }
    }
}
