/*
 * Declares a check of disk space and memory against sizes required in gigabytes, each with its own
 * on flag.
 */
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DataProcessing.Server.DPManager
{
    public interface IDPRessourceChecker
    {
        bool CheckDiskSpaceActive { get; set; }
        double DiskSpaceRequiredGB { get; set; }
        bool CheckMemoryActive { get; set; }
        double MemoryRequiredGB { get; set; }

        void Check();
    }
}
