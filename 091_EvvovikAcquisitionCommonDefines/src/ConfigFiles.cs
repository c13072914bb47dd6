using System;
using System.IO;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// This class contains the relative path information for configuration files.
    /// </summary>
    public static class ConfigFiles
    {
        /// <summary>
        /// These paths are relative, so they resolve against the process working directory, not the
        /// executable folder.
        /// </summary>
        public const string ACQUISITION_SERVER_MAIN_CONFIG = @"..\Config\Config.xml";
        public const string ACQUISITION_SERVER_OWS_CONNECTION_PARAMS = @"..\Config\OwsConnectionParams.config";

        /// <summary>
        /// Evaluated once when the class is first used, from the current user's local application
        /// data folder.
        /// </summary>
        public static string ACQUISITION_SERVER_USER_SETTINGS = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ValtaraEvvovik", "AcquisitionServer", "settings.xml");

    }
}
