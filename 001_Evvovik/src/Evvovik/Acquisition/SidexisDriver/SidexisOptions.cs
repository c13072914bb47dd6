namespace Evvovik.Acquisition.SidexisDriver
{
    using System;

    /// <summary>
    /// Defines Sidexis options
    /// </summary>
    public class SidexisOptions
    {
        private bool _volumeGarbageCollection;

        private bool _useMultipleDeviceModeUrls;

        private string _serverAddress;

        private ushort _port;

        private string _apiVersion;

        /// <summary>
        /// Each instance gets a fresh GUID string unless configuration binding overwrites it, so
        /// the id is stable only for the lifetime of one options instance.
        /// </summary>
        private string _uniqueClientId = $"{Guid.NewGuid()}";

        private string _sidexisServerUID;

        private bool _disableServerUIDValidation;

        private bool _legacyAuthentication;

        private bool _disableClientAuthentication;

        private bool _disableIntegrityHash;

        private string _externalIp;

        /// <summary>
        /// Initializes a new instance of the <see cref="SidexisOptions"/> class.
        /// </summary>
        public SidexisOptions()
        {
            // The defaults below are what the server connection uses when the "Sidexis"
            // configuration section leaves a key out; binding overwrites only the keys it finds.
            VolumeGarbageCollection = false;

            UseMultipleDeviceModeUrls = false;

            DisableServerUIDValidation = false;

            LegacyAuthentication = false;

            DisableClientAuthentication = false;

            DisableIntegrityHash = false;

            ExternalIp = string.Empty;

            ServerAddress = "localhost";

            // Port is a ushort, so configured values must fit in 0 to 65535 or binding fails.
            Port = 42931;

            // Kept as a string so that values like "2.6" are passed through as text rather than
            // parsed as a number.
            ApiVersion = "2.6";

            // Null means no installation secret has been configured.
            SidexisServerUID = null;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the garbage collection on volumes is active.
        /// </summary>
        public bool VolumeGarbageCollection
        {
            get => _volumeGarbageCollection;
            set
            {
                _volumeGarbageCollection = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether should we use one specific URI per device mode or one root URI.
        /// </summary>
        public bool UseMultipleDeviceModeUrls
        {
            get => _useMultipleDeviceModeUrls;
            set
            {
                _useMultipleDeviceModeUrls = value;
            }
        }

        /// <summary>
        /// Gets or sets the server address where to connect the driver
        /// </summary>
        public string ServerAddress
        {
            get => _serverAddress;
            set
            {
                _serverAddress = value;
            }
        }

        /// <summary>
        /// Gets or sets the port to use for the server address
        /// </summary>
        public ushort Port
        {
            get => _port;
            set
            {
                _port = value;
            }
        }

        /// <summary>
        /// Gets or sets the API version to be used for Sidexis
        /// </summary>
        public string ApiVersion
        {
            get => _apiVersion;
            set
            {
                _apiVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the unique client ID
        /// </summary>
        public string UniqueClientId
        {
            get => _uniqueClientId;

            set
            {
                _uniqueClientId = value;
            }
        }

        /// <summary>
        /// Gets or sets a secret value to identify the sidexis installation
        /// </summary>
        public string SidexisServerUID
        {
            get => _sidexisServerUID;
            set
            {
                _sidexisServerUID = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether should we disable the server UID validation
        /// </summary>
        public bool DisableServerUIDValidation
        {
            get => _disableServerUIDValidation;
            set
            {
                _disableServerUIDValidation = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to apply legacy authentication
        /// </summary>
        public bool LegacyAuthentication
        {
            get => _legacyAuthentication;
            set
            {
                _legacyAuthentication = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether we need the client authentication or not
        /// </summary>
        public bool DisableClientAuthentication
        {
            get => _disableClientAuthentication;
            set
            {
                _disableClientAuthentication = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether we want to disable integrity hash or not
        /// </summary>
        public bool DisableIntegrityHash
        {
            get => _disableIntegrityHash;
            set
            {
                _disableIntegrityHash = value;
            }
        }

        /// <summary>
        /// Gets or sets the external IP address of AcquisitionServer, i.e., where the AS is running.
        /// </summary>
        public string ExternalIp
        {
            get => _externalIp;
            set
            {
                _externalIp = value;
            }
        }

        /// <summary>
        /// Gets sidexis url
        /// </summary>
        /// <returns>SidexisUrl</returns>
        public string GetUrl()
        {
            return "http://" + $"{ServerAddress}:{Port}";
        }

        /// <summary>
        /// Gets sidexis secure url
        /// </summary>
        /// <returns>SidexisUrl</returns>
        public string GetSecureUrl()
        {
            // Differs from GetUrl only in the scheme; the port is the same, so one port serves
            // both forms.
            return "https://" + $"{ServerAddress}:{Port}";
        }
    }
}
