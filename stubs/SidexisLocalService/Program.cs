// Runs the local system service stand-in on http://localhost:23999/ until Ctrl+C (or SIGTERM).
using System;
using System.Threading;

namespace SidexisLocalService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var configXml = args.Length > 0 ? args[0] : "<SidexisDriverOptions />";
            using (var service = new LocalServiceStandIn(configXml) { Log = Console.WriteLine })
            {
                Console.WriteLine($"Local service stand-in listening on http://localhost:{LocalServiceStandIn.DefaultPort}/");
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
                stop.Wait();
            }
        }
    }
}
