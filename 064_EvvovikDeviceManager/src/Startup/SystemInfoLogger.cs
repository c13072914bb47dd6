/*
 * Writes startup diagnostics to the log in two stages. Application, runtime, culture, command-line
 * and architecture details are written synchronously, then OS and CPU details gathered from WMI
 * follow on a background task. Each Safely method turns one WMI object into text lines, writing
 * "n.a." or 0 for missing values and a fixed message for a null object, so gaps in WMI data do not
 * stop the report.
 */
using System;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading.Tasks;
using NLog;
using Evvovik.DeviceManager.Common.Tools.ApplicationInfo;

namespace Evvovik.DeviceManager.Startup
{
    internal class SystemInfoLogger
    {
        internal static void LogStartupInformation(Logger logger)
        {
            // The names in braces are message-template placeholders, filled by position from the
            // four arguments after the text.
            logger.Info("\r\n" +
                        "***********************************************************\r\n" +
                        "****  Application starting up...\r\n" +
                        "****  Title: {title}\r\n" +
                        "****  Version: {version}\r\n" +
                        "****  FileVersion: {fileVersion}\r\n" +
                        "****  ProductVersion: {productVersion}\r\n" +
                        "***********************************************************",
                        ApplicationInfo.Title, ApplicationInfo.Version, ApplicationInfo.FileVersion.FileVersion, ApplicationInfo.FileVersion.ProductVersion);
            logger.Info("Common language runtime version: {0}", Environment.Version);
            logger.Info("Curent culture: {0}. Current UI culture: {1}", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.CultureInfo.CurrentUICulture);
            logger.Info("Commandline: {0}", Environment.CommandLine);
            // The OS and the process are checked separately, so a 32-bit process on a 64-bit OS
            // logs 64 here and 32 below.
            logger.Info("OS architecture: {0}-bit", (Environment.Is64BitOperatingSystem ? "64" : "32"));
            logger.Info("Running process architecture: {0}-bit", (Environment.Is64BitProcess ? "64" : "32"));
            logger.Info("Application path: {0}", AppDomain.CurrentDomain.SetupInformation.ApplicationBase);
            // first log app information, then OS information

            // Note that log output is written in the background
            Task.Run(() => LogAdditionalStartupInformation(logger));
        }

        internal static void LogAdditionalStartupInformation(ILogger logger)
        {
            // Each query keeps only the first instance, so on a machine with several processors
            // one is described. An empty result gives null, which the formatters handle.
            ManagementObject osInfo = new ManagementObjectSearcher("select * from Win32_OperatingSystem").Get().Cast<ManagementObject>().FirstOrDefault();
            ManagementObject cpuInfo = new ManagementObjectSearcher("select * from Win32_Processor").Get().Cast<ManagementObject>().FirstOrDefault();
            var sb = new StringBuilder();
            sb.AppendLine("System info");
            sb.AppendLine("_______________________________________________________________________________");
            // The OS block comes before the CPU block, and the whole report is logged as a single
            // message between the two rule lines.
            sb.Append(SafelyLogOsInformation(osInfo));
            sb.Append(SafelyLogHardwareInformation(cpuInfo));
            sb.AppendLine("_______________________________________________________________________________");
            logger.Info(sb.ToString());
        }

        internal static string SafelyLogOsInformation(ManagementObject os)
        {
            var sb = new StringBuilder();
            string resultString;
            try
            {
                if (os == null)
                {
                    resultString = "OS Information not available.";
                }
                else
                {
                    string caption = os["Caption"] as string;
                    string osName = caption != null ? caption.Trim() : "n.a.";
                    sb.AppendLine("OS Name: " + osName);
                    string version = os["Version"] as string;
                    sb.AppendLine("OS Version: " + (version ?? "n.a."));
                    string architecture = os["OSArchitecture"] as string;
                    sb.AppendLine("OS Architecture: " + (architecture ?? "n.a."));
                    string buildNumber = os["BuildNumber"] as string;
                    sb.AppendLine("OS Build-no: " + (buildNumber ?? "n.a."));
                    string locale = os["Locale"] as string;
                    sb.AppendLine("OS Locale: " + (locale ?? "n.a."));
                    // A missing language leaves a null uint?, whose ToString is empty, so TryParse
                    // fails and "n.a." is written. Otherwise the numeric locale ID becomes a
                    // culture name, for example 1033 gives "en-US".
                    var osLanguage = (uint?)os["OSLanguage"];
                    osName = Int32.TryParse(osLanguage.ToString(), out int osLanguageInt)
                        ? new System.Globalization.CultureInfo(osLanguageInt).Name
                        : "n.a.";
                    sb.AppendLine("OS Language: " + osName);
                    string codeset = os["CodeSet"] as string;
                    sb.AppendLine("OS CodeSet: " + (codeset ?? "n.a."));
                    string status = os["Status"] as string;
                    sb.AppendLine("OS System Status: " + (status ?? "n.a."));
                    // LastBootUpTime arrives as a WMI DMTF date string, which the converter turns
                    // into a DateTime; the F format writes the full date and long time.
                    DateTime startUpTime = ManagementDateTimeConverter.ToDateTime(os.Properties["LastBootUpTime"].Value.ToString());
                    sb.AppendLine(String.Format("OS Last Reboot: {0:F}", startUpTime));
                    // WMI reports these sizes in kilobytes, so dividing by 1024*1024 gives whole
                    // gigabytes with the remainder dropped: 16,777,216 KB gives 16 and 8,000,000
                    // KB gives 7. A missing value stays null through the division and becomes 0.
                    var totalMemory = (ulong?) os["TotalVisibleMemorySize"]/(1024*1024) ?? 0;
                    sb.AppendLine($"Total Visible Memory: {totalMemory}GB");
                    var freeMemory = (ulong?) os["FreePhysicalMemory"] / (1024 * 1024) ?? 0;
                    sb.AppendLine($"Free Physical Memory: {freeMemory}GB");
                    var totalVirtualMemory = (ulong?)os["TotalVirtualMemorySize"] / (1024 * 1024) ?? 0;
                    sb.AppendLine($"Total Virtual Memory: {totalVirtualMemory}GB");
                    var freeVirtualMemory = (ulong?)os["FreeVirtualMemory"] / (1024 * 1024) ?? 0;
                    sb.AppendLine($"Free Virtual Memory: {freeVirtualMemory}GB");
                    resultString = sb.ToString();
                }
            }
            catch (Exception e)
            {
                // Any exception, such as a property value of an unexpected type, makes the whole
                // OS section an empty string.
                sb.AppendLine("[ERROR] Log OsInformation failed: " + e.StackTrace);
                resultString = string.Empty;
            }
            return resultString;
        }
        internal static string SafelyLogHardwareInformation(ManagementObject cpu)
        {
            var sb = new StringBuilder();
            string resultString;
            try
            {
                if (cpu == null)
                {
                    resultString = "CPU Information not available.";
                }
                else
                {
                    string processorVendor = cpu["Manufacturer"] as string;
                    sb.AppendLine("CPU Manufacturer: " + (processorVendor ?? "n.a."));
                    // A direct cast throws if Name holds a non-string value, and the catch below
                    // then handles it.
                    var processorName = (string)cpu["Name"];
                    sb.AppendLine("CPU Name: " + (processorName ?? "n.a."));
                    var processorDescription = (string)cpu["Caption"];
                    sb.AppendLine("CPU Description: " + (processorDescription ?? "n.a."));
                    var processorCores = (uint?)cpu["NumberOfCores"];
                    processorCores = processorCores == 0 ? 0 : processorCores;
                    sb.AppendLine($"CPU Cores: {processorCores}");
                    var processorLogicalCores = (uint?)cpu["NumberOfLogicalProcessors"];
                    sb.AppendLine($"CPU Logical Processors: {processorLogicalCores ?? 0}");
                    var processorCoreSpeed = (uint?)cpu["MaxClockSpeed"];
                    sb.AppendLine($"CPU Core Speed (MHz): {processorCoreSpeed ?? 0}");
                    var processorBusSpeed = (uint?)cpu["ExtClock"];
                    sb.AppendLine($"CPU Bus Speed (MHz): {processorBusSpeed ?? 0}");
                    var processorL2Cache = (uint?)cpu["L2CacheSize"];
                    sb.AppendLine($"CPU L2 Cache: {processorL2Cache ?? 0}kB");
                    // L2 is written as reported in kilobytes, while L3 is divided by 1024 into
                    // megabytes: 8192 gives 8, and any value under 1024 shows as 0.
                    var processorL3Cache = (uint?)cpu["L3CacheSize"] / 1024 ?? 0;
                    sb.AppendLine($"CPU L3 Cache: {processorL3Cache}MB");
                    resultString = sb.ToString();
                }
            }
            catch (Exception e)
            {
                // On failure this method returns the lines collected so far, followed by the error
                // and its stack trace.
                sb.AppendLine("[ERROR] Log CPU Information failed: " + e.StackTrace);
                resultString = sb.ToString();
            }
            return resultString;
        }
    }
}
