using Evvovik.Api.AppServices.V4.Types.Media;

namespace Evvovik.Api.AppServices.V4.Types.Device
{
    /// <summary>
    /// Information about the device, provided by the device driver when registering with the Evvovik Core.
    /// The Information provided by this type remains constant between driver runs, e.g. identifies the device during multiple acquisitions, etc.
    /// For operation and status information, refer to <see cref="DeviceInfo"/> and <see cref="DeviceState"/>.
    /// Some of these are user-customizable (e.g. location, icon image, ...).
    /// </summary>
    public class DeviceRegistrationInfo
    {
        /// <summary>
        /// All members are plain field-backed properties with no validation. Arrays and the image
        /// buffer are kept by reference, so a caller that later changes them also changes this
        /// object's contents.
        /// </summary>
        private string _uid;
        private string _displayName;
        /// <summary>
        /// The byte array is held by reference, not copied. Writes to the caller's buffer after
        /// assignment show up here.
        /// </summary>
        private byte[] _deviceImage;
        /// <summary>
        /// This defaults to the first declared DeviceState value until a setter assigns it.
        /// </summary>
        private DeviceState _currentDeviceState;
        /// <summary>
        /// The documented rule is that an empty array means unbound. A null array is the field's
        /// default and is not mapped to empty here, so readers should handle null the same way if
        /// they rely on the binding rule.
        /// </summary>
        private string[] _exclusivelyBoundMachineNames;
        /// <summary>
        /// Take types are typed as ClassicTakeType here, while RegisteredDeviceInfo carries them as
        /// strings. Converting between the two types has to map each value explicitly.
        /// </summary>
        private ClassicTakeType[] _acceptedTakeTypes;
        /// <summary>
        /// The URL is kept as a raw string with no Uri parsing, so malformed or relative values
        /// pass through unchecked. RegisteredDeviceInfo holds the same link as a Uri.
        /// </summary>
        private string _acquisitionViewUrl;
        /// <summary>
        /// This defaults to false when not set, which means the view does not claim the whole
        /// window.
        /// </summary>
        private bool _useWholeSpaceForAcquisitionView;
        private string _settingsViewUrl;
        private string _deviceStatusUrl;
        /// <summary>
        /// This is free text with no format rule. A null value means no location was supplied.
        /// </summary>
        private string _location;
        /// <summary>
        /// A null array and an empty array are both possible and are not unified here. Callers that
        /// iterate should guard against null.
        /// </summary>
        private UserDefinedInformation[] _userDefinedInformations;
        /// <summary>
        /// Like the other arrays, this is stored by reference. An empty array and null are not
        /// distinguished by this type.
        /// </summary>
        private ScanMode[] _supportedScanModes;

        /// <summary>
        /// Unique identifier for this device
        /// </summary>
        public string Uid { get => _uid; set => _uid = value; }

        /// <summary>
        /// A displayname for this device, which the user may edit
        /// </summary>
        public string DisplayName { get => _displayName; set => _displayName = value; }

        /// <summary>
        /// A representative device image. Customer-definable, defaults to device-provided product image.
        /// </summary>
        public byte[] DeviceImage { get => _deviceImage; set => _deviceImage = value; }

        /// <summary>
        /// The Genericized state this device is in
        /// </summary>
        public DeviceState CurrentDeviceState { get => _currentDeviceState; set => _currentDeviceState = value; }

        /// <summary>
        /// Machines onto whose MachineSoftware this device is bound.
        /// 
        /// If empty, the device is un-bound. An unbound device may be accessed by any
        /// MachineSoftware installed on the local PC, which presumably is what this
        /// device is connected to. If non-empty, the device is bound, in all but one
        /// use case:
        /// 
        /// A special MachineSoftware may lift device-bindings by making an API request
        /// to the Evvovik Acquisition API. This will only make sense for 'developer' software
        /// that can be used for any device, or else an exceptionally 'cooperative' customer
        /// interested in collaboration with e.g. a partner hardware device manufacturer.
        /// </summary>
        public string[] ExclusivelyBoundMachineNames { get => _exclusivelyBoundMachineNames; set => _exclusivelyBoundMachineNames = value; }

        /// <summary>
        /// List of the take types that this device is able to acquire
        /// </summary>
        public ClassicTakeType[] AcceptedTakeTypes { get => _acceptedTakeTypes; set => _acceptedTakeTypes = value; }

        /// <summary>
        /// A URL, referring to an application frontend that should be used for acquiring images from this device.
        /// The URL serves as an additional URL param for launching the Evvovik App URI, i.e.
        /// 
        /// local://evvovik/api/app/launch_3 + AcquisitionViewUrl param, e.g.
        /// local://evvovik/api/app/launch_3?url=http://example.com/hello
        /// 
        /// Evvovik will react to the above URI by launching a window of the frontend application, showing
        /// the given URL inside it.
        /// </summary>
        public string AcquisitionViewUrl { get => _acquisitionViewUrl; set => _acquisitionViewUrl = value; }

        /// <summary>
        /// Indicates whether the acquisition process for this device requires the
        /// whole app window space available to it. This influences the ordering
        /// of tiles on the root AppWidget, e.g. an app offering many individual
        /// devices that all need whole window is a pain and not recommended.
        /// </summary>
        public bool UseWholeSpaceForAcquisitionView { get => _useWholeSpaceForAcquisitionView; set => _useWholeSpaceForAcquisitionView = value; }

        /// <summary>
        /// A URL, referring to an application frontend that serves as a settings view for
        /// this hardware device, intended for plugin developers. 
        /// The URL serves as an additional URL param for launching the Evvovik App URI, i.e.
        /// 
        /// local://evvovik/api/app/launch_3 + SettingsViewUrl
        /// 
        /// Evvovik will react to the above URI by launching a window of the frontend application, showing
        /// the given URL inside it.
        /// </summary>
        public string SettingsViewUrl { get => _settingsViewUrl; set => _settingsViewUrl = value; }

        /// <summary>
        /// A URL, referring to an application frontend that can serve as a status/diagnostics view for
        /// this hardware device, intended for device vendors as a debugging device.
        /// The URL serves as an additional URL param for launching the Evvovik App URI, i.e.
        /// 
        /// local://evvovik/api/app/launch_3 + DeviceStatusUrl
        /// 
        /// Evvovik will react to the above URI by launching a window of the frontend application, showing
        /// the given URL inside it.
        /// </summary>
        public string DeviceStatusUrl { get => _deviceStatusUrl; set => _deviceStatusUrl = value; }

        /// <summary>
        /// User terminology for a physical/logical location where a device resides
        /// </summary>
        public string Location { get => _location; set => _location = value; }

        /// <summary>
        /// Special device items, must be defined by device, and are read/writable by user
        /// </summary>
        public UserDefinedInformation[] UserDefinedInformations { get => _userDefinedInformations; set => _userDefinedInformations = value; }

        /// <summary>
        /// Supported scanning modes
        /// </summary>
        public ScanMode[] SupportedScanModes { get => _supportedScanModes; set => _supportedScanModes = value; }
    }
}
