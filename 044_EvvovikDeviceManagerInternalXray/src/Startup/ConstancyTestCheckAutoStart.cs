/*
 * Adds or removes a per-user Windows auto-run entry that starts the application with the
 * check-constancy-tests argument in background mode. Register builds the executable path: it
 * prefers the install folder stored under the local machine registry and falls back to the entry
 * assembly's location. It then writes the command line under the current user's Run key.
 * DeRegister deletes the entry only if it is present.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using Evvovik.DeviceManager.API.V1.Common.Logging;

namespace Evvovik.DeviceManager.Internal.XrayModule.Startup
{
    public class ConstancyTestCheckAutoStart
    {
        private const string AutoRunValueName = "ValtaraEvvovik.DeviceManager";
        private readonly ILogger<ConstancyTestCheckAutoStart> _logger;

        public ConstancyTestCheckAutoStart(ILogger<ConstancyTestCheckAutoStart> logger)
        {
            _logger = logger;
        }

        public void Register()
        {
            var path = GetDevManPath();
            var key = GetKey();
            // The path is written quoted, so a path with spaces stays one argument.
            key.SetValue(AutoRunValueName, "\"" + path + "\" check-constancy-tests --background");
            _logger.Info("Registered {path} for current user's auto start", path);
        }

        private string GetDevManPath()
        {
            var pathFromRegistry = GetPathFromRegistry();
            // For example, if the registry holds a folder such as C:\Apps, the result is that
            // folder joined with the executable file name; a missing key or an empty value falls
            // back to the running assembly's location.
            return string.IsNullOrEmpty(pathFromRegistry)
                ? GetPathFromExecutingAssembly()
                : Path.Combine(pathFromRegistry, "Evvovik.DeviceManager.exe");
        }

        private string GetPathFromRegistry()
        {
            return Registry.LocalMachine
                .OpenSubKey(@"SOFTWARE\WOW6432Node\Evvovik Dental Systems\DeviceManagerFramework")
                ?.GetValue("Path") as string;
        }

        private string GetPathFromExecutingAssembly()
        {
            return Assembly.GetEntryAssembly().Location;
        }

        private static RegistryKey GetKey()
        {
            // The key is opened writable (second argument true) because both SetValue and
            // DeleteValue write to it.
            return Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
        }

        public void DeRegister()
        {
            var key = GetKey();
            if (!ContainsDevMan(key))
            {
                return;
            }

            key.DeleteValue(AutoRunValueName);
            _logger.Info("Unregistered DevMan from current user's auto start");
        }

        private bool ContainsDevMan(RegistryKey key)
        {
            return key.GetValueNames().Contains(AutoRunValueName);
        }
    }
}
