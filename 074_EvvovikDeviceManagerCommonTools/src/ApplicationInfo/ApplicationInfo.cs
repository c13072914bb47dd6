using System;
using System.Diagnostics;
using System.Reflection;

namespace Evvovik.DeviceManager.Common.Tools.ApplicationInfo
{
    /// <summary>
    /// Title and versions of the running program, read from its entry assembly.
    /// </summary>
    public static class ApplicationInfo
    {
        private static Assembly EntryAssembly => Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

        public static string Title
        {
            get
            {
                var title = EntryAssembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;
                return string.IsNullOrEmpty(title) ? EntryAssembly.GetName().Name : title;
            }
        }

        public static Version Version => EntryAssembly.GetName().Version;

        public static FileVersionInfo FileVersion => FileVersionInfo.GetVersionInfo(EntryAssembly.Location);
    }
}
