using System.Diagnostics;
using System.Threading.Tasks;

namespace Evvovik.Acquisition.Tools.Common.Helpers.Processes
{
    public static class ProcessHandler
    {
        /// <summary>
        /// Starts the program with the given arguments and completes when it has exited.
        /// </summary>
        public static async Task StartProcessAndWaitAsync(string fileName, string arguments)
        {
            var startInfo = new ProcessStartInfo(fileName, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };

            using (var process = Process.Start(startInfo))
            {
                await process.WaitForExitAsync();
            }
        }
    }
}
