// Stand-in support: where the Windows administration stand-ins write down what they were asked.
using System;
using System.IO;

namespace Evvovik.Acquisition.Tools.Common.Helpers
{
    /// <summary>
    /// One line per request, appended to the file named by WINDOWS_ADMIN_RECORD (default: windows-admin-record.txt
    /// in the temp folder). The sc.exe stand-in script writes to the same file.
    /// </summary>
    public static class AdminRecord
    {
        public static string FilePath =>
            Environment.GetEnvironmentVariable("WINDOWS_ADMIN_RECORD") ?? Path.Combine(Path.GetTempPath(), "windows-admin-record.txt");

        public static void Write(string request)
        {
            File.AppendAllText(FilePath, request + Environment.NewLine);
        }
    }
}
