using Evvovik.Api.AppServices.V4.Types.Media;
using System;

namespace Evvovik.Api.AppServices.V4.Types.Device
{
    /// <summary>
    /// Important device parameters that the user cannot change directly, and are not implied based on other
    /// device_registration_info parameters, e.g. the device (icon)image, application/device binding state, etc
    /// </summary>
    public class RegisteredDeviceInfo
    {
        /// <summary>
        /// This mirrors DeviceRegistrationInfo, but the view links are Uri instead of string and
        /// take types are strings instead of ClassicTakeType. It has no DeviceImage field and adds
        /// IconUri and LastUpdateTime.
        /// </summary>
        private string _uid;
        /// <summary>
        /// The fallback to a vendor name described in the property doc is not performed by this
        /// type. A null or empty value is stored as is.
        /// </summary>
        private string _displayName;
        private DeviceState _currentDeviceState;
        /// <summary>
        /// An empty array means unbound. Null is the default and is not converted to empty.
        /// </summary>
        private string[] _exclusivelyBoundMachineNames;
        /// <summary>
        /// Take types are plain strings here, so values are compared and matched as text. Nothing
        /// restricts them to the names of ClassicTakeType.
        /// </summary>
        private string[] _acceptedTakeTypes;
        /// <summary>
        /// Each Uri field defaults to null, which stands for a link that is not offered. Uri
        /// parsing happens wherever the value is built, not in this setter.
        /// </summary>
        private Uri _acquisitionViewUrl;
        /// <summary>
        /// The documented rule says registration sets this to false. That is also the field's
        /// default, so an object that is never assigned already meets the rule.
        /// </summary>
        private bool _useWholeSpaceForAcquisitionView;
        private Uri _settingsViewUrl;
        private Uri _deviceStatusUrl;
        /// <summary>
        /// A null IconUri is the default and is not replaced here. Any substitution has to be
        /// guarded by the caller across repeated updates.
        /// </summary>
        private Uri _iconUri;
        /// <summary>
        /// The setter accepts any DateTime without checking its Kind, even though UTC is required.
        /// An unset value is DateTime.MinValue with Unspecified kind, so it must not be read as a
        /// real report time.
        /// </summary>
        private DateTime _lastUpdateTime;
        private string _location;
        /// <summary>
        /// Stored by reference with no null-to-empty conversion, the same as the other arrays.
        /// </summary>
        private UserDefinedInformation[] _userDefinedInformations;
        private ScanMode[] _supportedScanModes;

        /// <summary>
        /// Unique Identifier of the Registering device
        /// </summary>
        public string Uid { get => _uid; set => _uid = value; }

        /// <summary>
        /// User-readable and -editable Display name of the device.
        /// If empty during registration, will be initialized to vendor_display_name. 
        /// </summary>
        public string DisplayName { get => _displayName; set => _displayName = value; }

        /// <summary>
        /// Current Device state
        /// </summary>
        public DeviceState CurrentDeviceState { get => _currentDeviceState; set => _currentDeviceState = value; }

        /// <summary>
        /// Machines onto whose MachineSoftware this device is bound.
        /// 
        /// If empty, the device is un-bound. An umbound device may be accessed by any
        /// MachineSoftware installed on the local PC, which presumably is what this
        /// device is connected to. If non-empty, the device is bound, in all but
        /// 1 use cases:
        /// 
        /// A special MachineSoftware may lift device-bindings by (presumably) making
        /// an API request.
        /// This will only make sense for 'developer' software that can be used for
        /// any device, or else an exceptionally 'cooperative' customer interested in
        /// collaboration with e.g. a partner hardware device manufacturer.
        /// </summary>
        public string[] ExclusivelyBoundMachineNames { get => _exclusivelyBoundMachineNames; set => _exclusivelyBoundMachineNames = value; }

        /// <summary>
        /// List of the take types that this device is able to acquire
        /// </summary>
        public string[] AcceptedTakeTypes { get => _acceptedTakeTypes; set => _acceptedTakeTypes = value; }

        /// <summary>
        /// An URL that launches a view used for acquisition. Non-mandatory, but must be
        /// able to be launched via a lanvirio webkit app, comprising generated content,
        /// e.g. downloadable as an api asset, pointing to a local file path or an arbitrary
        /// URL outside Evvovik.
        /// Unless this is a 'stub' device that does not really acquire images.
        /// </summary>
        public Uri AcquisitionViewUrl { get => _acquisitionViewUrl; set => _acquisitionViewUrl = value; }

        /// <summary>
        /// Registration must initialize this to FALSE, but may manipulate the object state
        /// if the device is connected. Indicates whether the acquisition process for this device
        /// requires the whole window space available to it. This influences the ordering
        /// of tiles on the root AppWidget, e.g. an app offering many individual
        /// devices that all need whole window is a pain and not recommended.
        /// </summary>
        public bool UseWholeSpaceForAcquisitionView { get => _useWholeSpaceForAcquisitionView; set => _useWholeSpaceForAcquisitionView = value; }

        /// <summary>
        /// An URL that launches a view used for Device Configuration. Non-mandatory, since the acquisition view 
        /// may include setting views to this effect. Presumably opened in a Modal Dialog. Must be
        /// able to be opened via a lanvirio webkit app, comprising generated content,
        /// e.g. downloadable as an api asset, pointing to a local file path or an arbitrary
        /// URL outside Evvovik.
        /// </summary>
        public Uri SettingsViewUrl { get => _settingsViewUrl; set => _settingsViewUrl = value; }


        /// <summary>
        /// An URL that launches a view used for Device Diagnostics, useful to debugging device software.
        /// Non-mandatory, presumably opened in a Modal Dialog. Must be
        /// able to be opened via a lanvirio webkit app, comprising generated content,
        /// e.g. downloadable as an api asset, pointing to a local file path or an arbitrary
        /// URL outside Evvovik.
        /// </summary>
        public Uri DeviceStatusUrl { get => _deviceStatusUrl; set => _deviceStatusUrl = value; }

        /// <summary>
        /// The file or web Uri to a a representative icon, set by device in device_insertions. If unset,
        /// may be replaced, but API user must take care to guard it otherwise on multiple updates ...
        /// </summary>
        public Uri IconUri { get => _iconUri; set => _iconUri = value; }

        /// <summary>
        /// Time that the the device last reported its status (e.g. connection). Must be UTC Time.
        /// </summary>
        public DateTime LastUpdateTime { get => _lastUpdateTime; set => _lastUpdateTime = value; }

        /// <summary>
        /// User terminology for a physical/logical location where a device resides
        /// </summary>
        public string Location { get => _location; set => _location = value; }

        /// <summary>
        /// Special device items, must be defined by device, and are read/writable by user
        /// </summary>
        public UserDefinedInformation[] UserDefinedInformations { get => _userDefinedInformations; set => _userDefinedInformations = value; }

        /// <summary>
        /// Supported sced modes of the registred device
        /// </summary>
        public ScanMode[] SupportedScanModes { get => _supportedScanModes; set => _supportedScanModes = value; }
    }
}
