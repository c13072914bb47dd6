using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace CheckOpenCL.Tests
{
    public sealed class MonoFactAttribute : FactAttribute
    {
        public MonoFactAttribute()
        {
            // The test is skipped, not failed, when mono is not at this fixed path. The message
            // lists the packages the run needs, including pocl as the OpenCL platform and xvfb.
            if (!File.Exists("/usr/bin/mono"))
            {
                Skip = "mono is not installed (apt-get install -y mono-runtime libmono-system-windows-forms4.0-cil libmono-system-management4.0-cil ocl-icd-libopencl1 ocl-icd-opencl-dev pocl-opencl-icd xvfb xauth)";
            }
        }
    }

    public class CheckOpenCLTests
    {
        [MonoFact]
        public void CheckOpenCL_UnderMono_ListsThePoclPlatform()
        {
            // bin/CheckOpenCL.Tests/<Configuration>/net10.0/ -> 113_CheckOpenCL/bin/CheckOpenCL/<Configuration>/net48/
            var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            // output.Parent.Name is the configuration folder, so the exe comes from the same Debug
            // or Release build as this test.
            var exe = Path.Combine(output.FullName, "..", "..", "..", "..", "..", "..", "113_CheckOpenCL", "bin", "CheckOpenCL", output.Parent.Name, "net48", "CheckOpenCL.exe");
            var start = new ProcessStartInfo("mono", "\"" + exe + "\"") { RedirectStandardOutput = true, UseShellExecute = false };
            using (var process = Process.Start(start))
            {
                // Stdout is read asynchronously before waiting, so a child that fills the pipe
                // cannot block WaitForExit.
                var stdout = process.StandardOutput.ReadToEndAsync();
                // A run that hangs past 60 s is killed, so the test ends rather than blocking.
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                }

                Assert.Matches(@"OpenCL Platform Portable Computing Language with Version \d+\.\d+ found", stdout.Result);
                Assert.Equal(0, process.ExitCode);
            }
        }
    }
}
