/*
 * Builds the path of the acquisition server's user settings file under the current user's local
 * application data folder, once, when the type is initialized. The value is typed as object, so
 * callers must cast it to string.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines
{
    public static class ConfigFiles
    {
        /// <summary>
        /// Access to Acquisition Server user settings
        /// </summary>
        public static object ACQUISITION_SERVER_USER_SETTINGS =
            System.IO.Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ),
                                    "ValtaraEvvovik",
                                    "AcquisitionServer",
                                    "settings.xml" );
    }
}
