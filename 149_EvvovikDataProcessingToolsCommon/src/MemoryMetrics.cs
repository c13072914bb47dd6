/*
 * Holds total, used and free memory in megabytes and derives gigabytes by dividing by 1024.
 */
namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    public struct MemoryMetrics
    {
        public float TotalMB;
        public float UsedMB;
        public float FreeMB;

        public float TotalGB
        {
            // For example, 3072 MB gives 3 GB; float division keeps fractions, so 512 MB gives 0.5
            // GB.
            get => TotalMB / 1024;
        }

        public float UsedGB
        {
            get => UsedMB / 1024;
        }

        public float FreeGB
        {
            get => FreeMB / 1024;
        }
    }
}
