/*
 * Lists the OpenCL platforms with their versions, and on failure helps the user find a GPU driver.
 * If enumerating throws, GenerateErrorMessage lists the machine's video controllers from WMI. It
 * uses CheckVendor to pick a search term and builds the message text, handing back a link through
 * its out parameter. Main then prints that text and asks in a Yes/No dialog whether to open the
 * link.
 */
using OpenCL = Evvovik.DataProcessing.Tools.OpenCL;
using System;
using System.Collections;
using System.Diagnostics;
using System.Management;
using System.Text;
using System.Windows.Forms;

namespace CheckOpenCL
{
    internal class CheckOpenCL
    {
        /// <summary>
        /// Matches case-insensitively by substring in a fixed order, so a string naming two vendors
        /// gets the earlier tag. Returns empty when none match, which callers treat as not found.
        /// </summary>
        private static string CheckVendor(string candidate)
        {
            if (candidate.ToLowerInvariant().Contains("amd"))
            {
                return "AMD";
            }

            if (candidate.ToLowerInvariant().Contains("nvidia"))
            {
                return "NVIDIA";
            }

            if (candidate.ToLowerInvariant().Contains("intel"))
            {
                return "INTEL";
            }

            return string.Empty;
        }

        /// <summary>
        /// With no adapters listed, searchTerm stays empty, so the default branch runs and the link
        /// is a search with no query.
        /// </summary>
        private static string GenerateErrorMessage(string errorMessage, out string link)
        {
            string searchTerm = string.Empty;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Error looking for OpenCL platforms " + errorMessage);
            sb.AppendLine("Found the following GPU Devices:");

            var searcher = new ManagementObjectSearcher("select * from Win32_VideoController");
            sb.AppendLine();
            // WMI answers on Windows only (Mono's ManagementObjectSearcher.Get throws NotImplementedException),
            // so elsewhere no adapter is listed.
            foreach (ManagementObject obj in Environment.OSVersion.Platform == PlatformID.Win32NT ? (IEnumerable)searcher.Get() : new ManagementObject[0])
            {
                string vidProc = "vidProc N/A";
                if (obj["VideoProcessor"] != null)
                {
                    vidProc = obj["VideoProcessor"].ToString();
                }

                string name = "name N/A";
                if (obj["Name"] != null)
                {
                    name = obj["Name"].ToString();
                }

                sb.AppendLine(vidProc + "  -  " + name);

                // Each check fills searchTerm only while it is still empty. The first adapter with
                // a non-empty processor string therefore decides it. For example, "Intel(R) UHD
                // Graphics Family" yields "INTEL", while an unrecognised string, even "vidProc
                // N/A", is kept verbatim and later adapters are ignored.
                if (string.IsNullOrEmpty(searchTerm))
                {
                    searchTerm = CheckVendor(vidProc);
                }

                if (string.IsNullOrEmpty(searchTerm))
                {
                    searchTerm = CheckVendor(name);
                }

                if (string.IsNullOrEmpty(searchTerm))
                {
                    searchTerm = vidProc;
                }
            }

            sb.AppendLine();
            sb.AppendLine("Please install a current driver from your GPU vendor for DataProcessing functionality");
            // This search link survives only in the default case; searchTerm is appended without
            // URL escaping.
            link = "https://www.google.com/search?q=" + searchTerm;
            sb.AppendLine();
            // The cases match only CheckVendor's exact tags, so a raw processor string always
            // falls to default.
            switch (searchTerm)
            {
                case "AMD":
                    link = "https://www.amd.com";
                    sb.AppendLine("Try to open " + searchTerm + " website now?");
                    break;
                case "NVIDIA":
                    link = "https://www.nvidia.com";
                    sb.AppendLine("Try to open " + searchTerm + " website now?");
                    break;
                case "INTEL":
                    link = "https://downloadcenter.intel.com";
                    sb.AppendLine("Try to open " + searchTerm + " website now?");
                    break;
                default:
                    sb.AppendLine("Try to open Google website looking for " + searchTerm + " now?");
                    break;
            }

            return sb.ToString();
        }

        private static void Main(string[] args)
        {
            try
            {
                // An exception from GetPlatforms, GetVersion or GetName stops the listing and goes
                // to the catch; a successful run just prints and exits.
                foreach (OpenCL.Platform platform in OpenCL.Platform.GetPlatforms())
                {
                    OpenCL.Version version = platform.GetVersion();
                    Console.WriteLine("OpenCL Platform {0} with Version {1}.{2} found", platform.GetName(), version.MajorVersion, version.MinorVersion);
                }
            }
            catch (Exception ex)
            {
                string link;
                string message = GenerateErrorMessage(ex.Message, out link);
                Console.WriteLine(message);
                if (MessageBox.Show(message, "OpenCL Error", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    // Nothing opens unless Yes is chosen; UseShellExecute lets the shell pass the
                    // address to the default browser.
                    Process.Start(new ProcessStartInfo(link) { UseShellExecute = true });
                }
            }
        }
    }
}
