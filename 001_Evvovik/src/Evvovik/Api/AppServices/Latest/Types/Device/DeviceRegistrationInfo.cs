/*
 * A data holder for one device's registration: each private field is read and written through a
 * matching property that returns or stores the field as is, with no checks. Arrays and byte
 * buffers are handed out and taken in by reference, so a caller that changes an element changes
 * this object's data. The constructor sets one default, ShowInSettings, to true; every other
 * member keeps its language default (null, or false for the bool) until a caller assigns it.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Device
{
    public class DeviceRegistrationInfo
    {
        private string uid;
        private string displayName;
        /// <summary>
        /// Raw image bytes, kept exactly as assigned; null until set.
        /// </summary>
        private byte[] deviceImage;
        /// <summary>
        /// Not set by the constructor, so it starts at the enum's zero value.
        /// </summary>
        private DeviceState currentDeviceState;
        private string[] exclusivelyBoundMachineNames;
        /// <summary>
        /// Fully qualified because the element type lives in the Media namespace, not this one.
        /// </summary>
        private Evvovik.Api.AppServices.Latest.Types.Media.ClassicTakeType[] acceptedTakeTypes;
        private string acquisitionViewUrl;
        /// <summary>
        /// No initializer, so a new instance starts with false.
        /// </summary>
        private bool useWholeSpaceForAcquisitionView;
        private string settingsViewUrl;
        private string deviceStatusUrl;
        private string location;
        private UserDefinedInformation[] userDefinedInformation;
        private ScanMode[] supportedScanModes;
        /// <summary>
        /// Three states: true, false, or null. The constructor sets true, so null only appears if a
        /// caller assigns it.
        /// </summary>
        private System.Nullable<bool> showInSettings;
        private string serverThumbprint;
        /// <summary>
        /// Stored and returned as the same array reference; nothing here copies or clears it.
        /// </summary>
        private byte[] secret;
        private string authenticationUrl;

        public string Uid
        {
            get
            {
                return this.uid;
            }

            set
            {
                this.uid = value;
            }
        }

        public string DisplayName
        {
            get
            {
                return this.displayName;
            }

            set
            {
                this.displayName = value;
            }
        }

        public byte[] DeviceImage
        {
            get
            {
                return this.deviceImage;
            }

            set
            {
                this.deviceImage = value;
            }
        }

        public DeviceState CurrentDeviceState
        {
            get
            {
                return this.currentDeviceState;
            }

            set
            {
                this.currentDeviceState = value;
            }
        }

        public string[] ExclusivelyBoundMachineNames
        {
            get
            {
                return this.exclusivelyBoundMachineNames;
            }

            set
            {
                this.exclusivelyBoundMachineNames = value;
            }
        }

        public Evvovik.Api.AppServices.Latest.Types.Media.ClassicTakeType[] AcceptedTakeTypes
        {
            get
            {
                return this.acceptedTakeTypes;
            }

            set
            {
                this.acceptedTakeTypes = value;
            }
        }

        public string AcquisitionViewUrl
        {
            get
            {
                return this.acquisitionViewUrl;
            }

            set
            {
                this.acquisitionViewUrl = value;
            }
        }

        public bool UseWholeSpaceForAcquisitionView
        {
            get
            {
                return this.useWholeSpaceForAcquisitionView;
            }

            set
            {
                this.useWholeSpaceForAcquisitionView = value;
            }
        }

        public string SettingsViewUrl
        {
            get
            {
                return this.settingsViewUrl;
            }

            set
            {
                this.settingsViewUrl = value;
            }
        }

        public string DeviceStatusUrl
        {
            get
            {
                return this.deviceStatusUrl;
            }

            set
            {
                this.deviceStatusUrl = value;
            }
        }

        public string Location
        {
            get
            {
                return this.location;
            }

            set
            {
                this.location = value;
            }
        }

        public UserDefinedInformation[] UserDefinedInformation
        {
            get
            {
                return this.userDefinedInformation;
            }

            set
            {
                this.userDefinedInformation = value;
            }
        }

        public ScanMode[] SupportedScanModes
        {
            get
            {
                return this.supportedScanModes;
            }

            set
            {
                this.supportedScanModes = value;
            }
        }

        /// <summary>
        /// Returns the nullable as is; callers must handle null themselves, as nothing here maps it
        /// to true or false.
        /// </summary>
        public System.Nullable<bool> ShowInSettings
        {
            get
            {
                return this.showInSettings;
            }

            set
            {
                this.showInSettings = value;
            }
        }

        public string ServerThumbprint
        {
            get
            {
                return this.serverThumbprint;
            }

            set
            {
                this.serverThumbprint = value;
            }
        }

        /// <summary>
        /// The getter returns the stored array itself, so edits through it change this object's
        /// data.
        /// </summary>
        public byte[] Secret
        {
            get
            {
                return this.secret;
            }

            set
            {
                this.secret = value;
            }
        }

        public string AuthenticationUrl
        {
            get
            {
                return this.authenticationUrl;
            }

            set
            {
                this.authenticationUrl = value;
            }
        }

        /// <summary>
        /// The only initialization step: without it, ShowInSettings would start as null rather than
        /// true.
        /// </summary>
        public DeviceRegistrationInfo()
        {
            this.showInSettings = true;
        }
    }
}
