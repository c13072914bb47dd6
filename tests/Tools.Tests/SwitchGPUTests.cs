using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tools.Tests
{
    public class SwitchGPUTests
    {
        // Runs the built program in dir. Its stdin is a pipe, so the closing Console.ReadKey throws
        // InvalidOperationException and ends the process after the file has been written.
        private static string RunSwitchGPU(string dir)
        {
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                WorkingDirectory = dir,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "SwitchGPU.dll"));
            using (Process process = Process.Start(start))
            {
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                Assert.Contains("InvalidOperationException", error);
                return output;
            }
        }

        [Fact]
        public void SwitchGPU_FlipsGPUReconEnabledBothWays()
        {
            string dir = Path.Combine(Path.GetTempPath(), "SwitchGPU_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "appsettings.json");
            File.WriteAllText(file, "{\n  \"GPUReconEnabled\": true,\n  \"CatalogPath\": \"Plugins\"\n}\n");
            try
            {
                string output = RunSwitchGPU(dir);
                Assert.Equal("{\n  \"GPUReconEnabled\": false,\n  \"CatalogPath\": \"Plugins\"\n}\n", File.ReadAllText(file));
                Assert.DoesNotContain("Error while trying", output);
                RunSwitchGPU(dir);
                Assert.Equal("{\n  \"GPUReconEnabled\": true,\n  \"CatalogPath\": \"Plugins\"\n}\n", File.ReadAllText(file));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
