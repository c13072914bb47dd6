using System;

namespace Evvovik.Api.AppServices.Latest.Types.Device
{
    /// <summary>
    /// This class serves as API contract for the GRPC method RegisterDevice.
    /// </summary>
    public class RegisteredDeviceInfo
    {
        /// <summary>
        /// A unique id identifying this device. Should be reverse dns notation (e.g. Evvovik.Device.Cropdrop)
        /// </summary>
        public string Uid { get; set; }

        /// <summary>
        /// A device name for this device to display in the SAE.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// The current device state
        /// </summary>
        public DeviceState CurrentDeviceState { get; set; }

        /// <summary>
        /// Gets or sets exclusively bound machine names. 
        /// When set, only machine names that match the list of machine names will be allowed to bind the devices. 
        /// Will ignore the request otherwise.
        /// </summary>
        public string[] ExclusivelyBoundMachineNames { get; set; }

        /// <summary>
        /// A list of take types the device will accept.
        /// </summary>
        public string[] AcceptedTakeTypes { get; set; }

        /// <summary>
        /// A relative uri to the WebView the UI will use to integrate into Evvovik Autoexposure.
        /// </summary>
        public Uri AcquisitionViewUrl { get; set; }

        /// <summary>
        /// True, if the entire workspace should be used for the AcquisitionViewUrl.
        /// </summary>
        public bool UseWholeSpaceForAcquisitionView { get; set; }

        /// <summary>
        /// A relative uri to the WebView the UI will use to integrate into the Evvovik Autoexposure Settings Application. 
        /// </summary>
        public Uri SettingsViewUrl { get; set; }

        /// <summary>
        /// A relative uri to a View displaying the device.
        /// </summary>
        public Uri DeviceStatusUrl { get; set; }

        /// <summary>
        /// A relative uri to a WebView that will be integrated into
        /// the base application, allowing for basic user authentication.
        /// This view will not integrate into the SAE, rather, the UI will 
        /// be used as modal dialog in front of the SAE UI. 
        /// </summary>
        public Uri AuthenticationUrl { get; set; }

        /// <summary>
        /// A relative uri to the icon of this device.
        /// </summary>
        public Uri IconUri { get; set; }

        /// <summary>
        /// The time this message was sent.
        /// </summary>
        public DateTime LastUpdateTime { get; set; }

        /// <summary>
        /// Optional location information for identifying the device.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// A list of key-values pairs containg dynamic device specific information.
        /// </summary>
        public UserDefinedInformation[] UserDefinedInformation { get; set; }

        /// <summary>
        /// The ScanModes this device supports.
        /// </summary>
        public ScanMode[] SupportedScanModes { get; set; }

        /// <summary>
        /// Gets or sets whether the devive should be shown in the Acquisition Settings app.
        /// </summary>
        public bool ShowInSettings { get; set; } = true;

        /// <summary>
        /// If present, the expected corresponding server thumbprint.
        /// </summary>
        public string ServerThumbprint { get; set; }
    }
}
