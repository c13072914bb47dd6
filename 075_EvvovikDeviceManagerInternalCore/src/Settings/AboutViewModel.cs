using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.Common.Tools.ApplicationInfo;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Internal.CoreModule.Settings
{
    /// <summary>
    /// Defines the AboutViewModel class.
    /// </summary>
    public class AboutViewModel : BindableBase, ISettingsViewModel
    {
        private readonly ILogger<AboutViewModel> _logger;

        public AboutViewModel(ILogger<AboutViewModel> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Gets the version of the build.
        /// </summary>
        /// <remarks>
        /// The build version is retrieved from the GetVersion method.
        /// </remarks>
        public string BuildVersion => GetVersion();

        /// <summary>
        /// Gets the manufacturer of the application.
        /// </summary>
        public string Manufacturer => ApplicationInfo.FileVersion.CompanyName;

        /// <summary>
        /// Gets the copyright information of the application.
        /// </summary>
        /// <value>
        /// The copyright information, including the current year.
        /// </value>
        public string Copyright => $"Copyright © Evvovik Dental Systems GmbH {DateTime.Now.Year}";

        /// <summary>
        /// Gets the title of the application.
        /// </summary>
        /// <value>The title of the application.</value>
        public string Product => ApplicationInfo.Title;

        /// <summary>
        /// Gets the description of the application.
        /// </summary>
        /// <value>The description of the application.</value>
        public string Description => ApplicationInfo.FileVersion.FileDescription;

        /// <summary>
        /// Gets the command to open the licences.
        /// </summary>
        public DelegateCommand OpenLicencesCommand => new DelegateCommand(OnOpenLicences);

        /// <inheritdoc />
        public bool IsDirty { get; }

        /// <inheritdoc />
        public void OnInitialize()
        {

        }

        /// <inheritdoc />
        public void OnSave()
        {

        }

        /// <summary>
        /// The licence file is looked up beside the executing assembly, in the OpenSourceLicences
        /// folder.
        /// </summary>
        private void OnOpenLicences()
        {
            Process.Start(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!, "OpenSourceLicences", "licences.html"));
        }

        /// <summary>
        /// Reads the Installed version of Device Manager from the Software Registry
        /// </summary>
        /// <returns>The Version of Device Manager</returns>
        public string GetVersion()
        {
            // When software registry can be read the version keys are stored in: HKLM\SOFTWARE or HKLM\SOFTWARE\WOW6432Node

            try
            {
                // First try to read version from the compatibility path
                if (Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Evvovik Dental Systems\DeviceManagerFramework", "CurrentVersion", null) is string versionString)
                {
                    return versionString;
                }

                // If this wasn't successful try to get version from non-compatibility path
                if (Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Evvovik Dental Systems\DeviceManagerFramework", "CurrentVersion", null) is string versionStringSecond)
                {
                    return versionStringSecond;
                }

                // Reached when both keys are missing or not strings; this value is not an error.
                _logger.Warn("Could not get installed version from Registry.");

                return ApplicationInfo.FileVersion.ProductVersion;
            }
            catch
            {
                // Write Warning into the Log
                _logger.Warn("Could not get installed version from Registry.");

                return ApplicationInfo.FileVersion.ProductVersion;
            }
        }
    }
}
