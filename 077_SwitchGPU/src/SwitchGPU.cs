/*
 * Flips the "GPUReconEnabled" value in appsettings.json in the working directory between true and
 * false by plain text replacement, then waits for a key.
 */
using System;
using System.IO;

namespace SwitchGPU
{
    class SwitchGPU
    {
        static void Main(string[] args)
        {
            // Matches need this exact spacing and trailing comma; otherwise nothing is replaced
            // and the file is rewritten unchanged.
            var enabledLine = "\"GPUReconEnabled\": true,";
            var disabledLine = "\"GPUReconEnabled\": false,";

            // Resolved from the current directory, not the executable's location.
            var Filename = Path.Combine(Directory.GetCurrentDirectory(), "appsettings.json");
            try
            {
                string origin = File.ReadAllText(Filename);
                if (origin.Contains(enabledLine))
                {
                    origin = origin.Replace(enabledLine, disabledLine);
                }
                else
                {
                    origin = origin.Replace(disabledLine, enabledLine);
                }
                File.WriteAllText(Filename, origin);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error while trying to change GPU Reconstruction state {ex}");
            }
            finally
            {
                Console.WriteLine("Press any key to exit");
                // Running in finally keeps the console open after an error too.
                Console.ReadKey();
            }
        }
    }
}
