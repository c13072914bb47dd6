namespace Evvovik.DataProcessing.Server.Interfaces
{
    /// <summary>
    /// This class provides a check for ressources, e.g. available disk space, available/free memory.
    /// </summary>
    public interface IDPRessourceChecker
    {
        /// <summary>
        /// Gets or sets a value indicating whether check disk space active.
        /// </summary>
        bool CheckDiskSpaceActive { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether check memory active.
        /// </summary>
        bool CheckMemoryActive { get; set; }
        /// <summary>
        /// Gets or sets disk space required gb.
        /// </summary>
        double DiskSpaceRequiredGB { get; set; }
        /// <summary>
        /// Gets or sets the memory required gb.
        /// </summary>
        double MemoryRequiredGB { get; set; }
        /// <summary>
        /// check HW environment
        /// </summary>
        void Check();
    }
}
