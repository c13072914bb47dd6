using System;

 namespace Evvovik.Api.AppServices.Latest.Types.Device
{
    /// <summary>
    /// internal registered device implementation
    /// </summary>
    public class RegisteredDeviceInfo
    {
        /// <summary>
        /// REQUIRED.
        /// device's unique ID
        /// </summary>
        public string Uid {get; set; }

        /// <summary>
        /// OPTIONAL.
        /// device's display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// REQUIRED.
        /// (one of the following strings)
        /// -available (The endpoint is available)
        /// -inProgress (The endpoint is in progress e.g. no new order can be attached)
        /// -error (The endpoint is in error state, no new order can be attached)
        /// -rescue (if possible, the endpoint has already connected rescue capabilities)
        /// -unavailable (the device in not available, e.g. disconnected)
        /// </summary>
        public DeviceState CurrentDeviceState { get; set; }

        /// <summary>
        /// REQUIRED.
        /// list of all machine names which have been exclusively bound to this device
        /// </summary>
        public string[] ExclusivelyBoundMachineNames { get; set; }

        /// <summary>
        /// REQUIRED.
        /// list of all take types which are supported by the registered acquisition source
        /// (valid types are: XI, XV, XP, XC, XS)
        /// </summary>
        public string[] AcceptedTakeTypes { get; set; }

        /// <summary>
        /// REQUIRED
        /// URL to which xmyEvvovik can navigate with a web browser to be shown on camera reactivation.
        /// e.g.: http://localhost:4567/xi3dapp/pages/cameraReactivation.html
        /// </summary>
        public Uri AcquisitionViewUrl { get; set; }

        /// <summary>
        /// REQUIRED
        /// In case of true the whole space where the patient use the device
        /// should is available to show the acquisition view.
        /// Additional the acquisition view will be displayed with maximal size.
        /// Other informations will be hidden.
        /// In case of false only a rectangular part of the whole space is available, other
        /// ones e.g. xmyEvvovik and device information are visible.
        /// </summary>
        public bool UseWholeSpaceForAcquisitionView { get; set; }

        /// <summary>
        /// REQUIRED
        /// URL to which xmyEvvovik can navigate with a web browser to be integrated in a settings tab.
        /// (e.g.: http://localhost:4567/xi3dapp/pages/cameraReactivation.html)
        /// </summary>
        public Uri SettingsViewUrl { get; set; }

        /// <summary>
        /// REQUIRED
        /// URL to which xmyEvvovik can navigate with a web browser to be shown various meaningful device status informations
        /// e.g.: http://localhost:4567/xi3dapp/pages/warmstart.html
        /// </summary>
        public Uri DeviceStatusUrl { get; set; }

        /// <summary>
        /// The URL of the authentication service provider
        /// </summary>
        public Uri AuthenticationUrl { get; set; }

        /// <summary>
        /// The image of a device
        /// </summary>
        public Uri IconUri { get; set; }

        /// <summary>
        /// Last time the client made an update of this registered device
        /// </summary>
        public DateTime LastUpdateTime { get; set; }

        /// <summary>
        /// REQUIRED
        /// the ID of an arbitrary Location or Distributor
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// OPTIONAL
        /// A list of key-value-pair-pairs of user-defined information, customer specific
        /// </summary>
        public UserDefinedInformation[] UserDefinedInformation { get; set; }

        /// <summary>
        /// REQUIRED
        /// A list of supported scanmodes
        /// </summary>
        public ScanMode[] SupportedScanModes { get; set; }

        /// <summary>
        /// OPTIONAL.
        /// A unique logical name of the server on which the given secret can be decrypted.
        /// </summary>
        public string ServerThumbprint { get; set; }

        /// <summary>
        /// This value shows whether the device should be shown in settings or not.
        /// This value defaults to true.
        /// </summary>
        public bool ShowInSettings { get; set; } = true;
    }
}
