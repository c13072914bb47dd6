using Evvovik.DataProcessing.Tools.CommonUtils;
using System;
using System.IO;

namespace DPManager_GRPCService.Model
{
    /// <summary>
    /// Reads the machine's physical memory (total and available) from /proc/meminfo.
    /// </summary>
    public static class MemoryMetricsCLI
    {
        public static MemoryMetrics GetMetrics()
        {
            float totalKB = 0, availKB = 0;
            foreach (var line in File.ReadAllLines("/proc/meminfo"))
            {
                var parts = line.Split(new[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2)
                    continue;
                if (parts[0] == "MemTotal")
                    totalKB = float.Parse(parts[1]);
                else if (parts[0] == "MemAvailable")
                    availKB = float.Parse(parts[1]);
            }

            return new MemoryMetrics
            {
                TotalMB = totalKB / 1024,
                FreeMB = availKB / 1024,
                UsedMB = (totalKB - availKB) / 1024,
            };
        }
    }
}
