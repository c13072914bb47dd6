/*
 * Holds one device's registration data as properties over private backing fields. Every setter
 * stores its value as given, with no validation, copying or change notification, and every getter
 * returns the field directly. Each field starts at its type's default, so strings and arrays read
 * as null and bools as false until set; the one exception is _showInSettings, which starts as
 * true.
 */
using Newtonsoft.Json;
using Evvovik.Api.AppServices.V5.Types.Media;

namespace Evvovik.Api.AppServices.V5.Types.Device
{
    public class DeviceRegistrationInfo
    {
        private string                          _uid;
        private string                          _displayName;
        /// <summary>
        /// Arrays are stored by reference, so later changes to the caller's array are seen through
        /// this object; this holds for every array property here, including the image bytes.
        /// </summary>
        private byte[]                          _deviceImage;
        /// <summary>
        /// Until assigned, this holds the default DeviceState value, not a state read from any
        /// device.
        /// </summary>
        private DeviceState                     _currentDeviceState;
        private string[]                        _exclusivelyBoundMachineNames;
        private ClassicTakeType[]               _acceptedTakeTypes;
        private string                          _acquisitionViewUrl;
        private bool                            _useWholeSpaceForAcquisitionView;
        private string                          _settingsViewUrl;
        private string                          _deviceStatusUrl;
        private string                          _location;
        private UserDefinedInformation[]        _userDefinedInformation;
        private ScanMode[]                      _supportedScanModes;
        /// <summary>
        /// Initialised to true, so a fresh instance reports true without any setter call.
        /// </summary>
        private bool?                           _showInSettings = true;

        /// <summary>
        /// Stores any string, including null or a value already used by another registration;
        /// nothing here enforces uniqueness.
        /// </summary>
        public string Uid { get => _uid; set
        {
            _uid = value;
        }
        }

        /// <summary>
        /// user friendly name
        /// </summary>
        public string DisplayName
        {
            get => _displayName;
            set
            {
                _displayName = value;
            }
        }

        /// <summary>
        /// Image of device
        /// </summary>
        public byte[] DeviceImage { get => _deviceImage;
            set
            {
                _deviceImage = value;
            }
        }

        public DeviceState CurrentDeviceState { get => _currentDeviceState;
            set
            {
                _currentDeviceState = value;
            }
        }

        public string[] ExclusivelyBoundMachineNames
        {
            get => _exclusivelyBoundMachineNames;
            set
            {
                _exclusivelyBoundMachineNames = value;
            }
        }

        public ClassicTakeType[] AcceptedTakeTypes { get => _acceptedTakeTypes;
            set
            {
                _acceptedTakeTypes = value;
            }
        }

        public string AcquisitionViewUrl
        {
            get => _acquisitionViewUrl;
            set
            {
                _acquisitionViewUrl = value;
            }
        }

        /// <summary>
        /// Hides the header above the acquisition view.
        /// </summary>
        public bool UseWholeSpaceForAcquisitionView
        {
            // Defaults to false, so the header stays shown unless a caller sets this to true.
            get => _useWholeSpaceForAcquisitionView;
            set
            {
                _useWholeSpaceForAcquisitionView = value;
            }
        }
        
        public string SettingsViewUrl
        {
            get => _settingsViewUrl;
            set
            {
                _settingsViewUrl = value;
            }
        }

        public string DeviceStatusUrl
        {
            get => _deviceStatusUrl;
            set
            {
                _deviceStatusUrl = value;
            }
        }

        public string Location
        {
            get => _location;
            set
            {
                _location = value;
            }
        }

        public UserDefinedInformation[] UserDefinedInformation
        {
            get => _userDefinedInformation;
            set
            {
                _userDefinedInformation = value;
            }
        }

        public ScanMode[] SupportedScanModes
        {
            get { return _supportedScanModes; }
            set
            {
                _supportedScanModes = value;
            }
        }

        /// <summary>
        /// Accepts null, so readers must handle true, false and null; assigning null replaces the
        /// initial true.
        /// </summary>
        public bool? ShowInSettings
        {
            get => _showInSettings;
            set => _showInSettings = value;
        }
    }
}
