using Evvovik.Api.AppServices.Latest.Types.Media;

namespace Evvovik.Api.AppServices.Latest.Types.Device
{
    /// <summary>
    /// a client-registered-devices' registration information
    /// </summary>
    public class DeviceRegistrationInfo
    {
        /// <summary>
        /// REQUIRED.
        /// device's unique ID
        /// </summary>
        public string Uid { get; set; }

        /// <summary>
        /// OPTIONAL.
        /// device's display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// OPTIONAL.
        /// An image of the device. Size and format is client implementation depending.
        /// </summary>
        public byte[] DeviceImage { get; set; }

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
        public ClassicTakeType[] AcceptedTakeTypes { get; set; }

        /// <summary>
        /// REQUIRED
        /// URL to which xmyEvvovik can navigate with a web browser to be shown on camera reactivation.
        /// e.g.: http://localhost:4567/xi3dapp/pages/cameraReactivation.html
        /// </summary>
        public string AcquisitionViewUrl { get; set; }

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
        /// e.g.: http://localhost:4567/xi3dapp/pages/cameraReactivation.html
        /// </summary>
        public string SettingsViewUrl { get; set; }

        /// <summary>
        /// REQUIRED
        /// URL to which xmyEvvovik can navigate with a web browser to be shown various meaningful device status informations
        /// e.g.: http://localhost:4567/xi3dapp/pages/warmstart.html
        /// </summary>
        public string DeviceStatusUrl { get; set; }

        /// <summary>
        /// REQUIRED
        /// The ID of an arbitrary Location or Distributor
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// OPTIONAL
        /// A list of key-value-pair-pairs of user-defined information, customer specific
        /// </summary>
        public UserDefinedInformation[] UserDefinedInformation { get; set; }

        /// <summary>
        /// REQUIRED
        /// A list of supported scanmodes.
        /// </summary>
        public ScanMode[] SupportedScanModes { get; set; }

        /// <summary>
        /// This value shows whether the device should not be shown in UI or not.
        /// This value defaults to true.
        /// </summary>
        public bool? ShowInSettings { get; set; } = true;

        /// <summary>
        /// OPTIONAL.
        /// A unique logical name of the server on which the given secret can be decrypted.
        /// </summary>
        public string ServerThumbprint { get; set; }

        /// <summary>
        /// OPTIONAL.
        /// A shared secret.
        /// It will be used for authentication purposes on the device-side.
        /// The client shall accept any binary data by using a raw binary encoding.
        /// Client implementations may limit the maximum length but should support at least 32 bytes of data.
        /// </summary>
        public byte[] Secret { get; set; }

        /// <summary>
        /// OPTIONAL.
        /// The URL of the authentication service provider
        /// </summary>
        public string AuthenticationUrl { get; set; }
    }
}
