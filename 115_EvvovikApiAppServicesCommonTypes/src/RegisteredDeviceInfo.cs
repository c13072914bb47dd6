namespace Evvovik.Api.AppServices.CommonTypes
{
    using System;

    /// <summary>
    /// Describes one registered acquisition device as reported to the device management service.
    /// Every property is a plain auto-property with no validation, so reference-typed members stay
    /// null until assigned; consumers must handle null arrays as well as empty ones.
    /// ExclusivelyBoundMachineNames is documented as empty when unbound, but nothing here enforces
    /// empty over null. LastUpdateTime defaults to DateTime.MinValue with an unspecified
    /// DateTimeKind when unset, so comparisons across time zones depend on what the producer
    /// assigns. ApiVersion defaults to zero if never set. ServerThumbprint is only carried here;
    /// its comparison happens elsewhere.
    /// </summary>
    public class RegisteredDeviceInfo
    {
        /// <summary>
        /// Gets or sets the unique identifier for the device.
        /// </summary>
        public string Uid { get; set; }

        /// <summary>
        /// Gets or sets the displayable name for the device.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the current device state.
        /// </summary>
        public DeviceState CurrentDeviceState { get; set; }

        /// <summary>
        /// Gets or sets the machine names this device is bound to. If no machine is bound leave empty.
        /// </summary>
        public string[] ExclusivelyBoundMachineNames { get; set; }

        /// <summary>
        /// Gets or sets the take types accepted by the device.
        /// </summary>
        public string[] AcceptedTakeTypes { get; set; }

        /// <summary>
        /// Gets or sets a URL pointing to the location where the acquisition plugin will be advertised.
        /// This is usually an https URI.
        /// </summary>
        public string AcquisitionViewUrl { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the AcquisitionView should be shown maximized. If it is the result dialog is hidden.
        /// In any case the view always has the minimal size as in the layout options.
        /// </summary>
        public bool UseWholeSpaceForAcquisitionView { get; set; }

        /// <summary>
        /// Gets or sets a URL pointing to the location where the acquisition plugin settings will be advertised.
        /// This is usually an https URI.
        /// </summary>
        public string SettingsViewUrl { get; set; }

        /// <summary>
        /// Gets or sets a URL pointing to a site to get the status of the device. This can be used to configure the device for instance.
        /// This is usually an https URI.
        /// </summary>
        public string DeviceStatusUrl { get; set; }

        /// <summary>
        /// Gets or sets a URL pointing to a graphic containing an icon for the device. This can be a filepath forthe
        /// acquisition client, but must be an absolute URL for clients using other URL schemes than 'file'.
        /// <example>
        /// The URI may look like this: &lt;file:///C:/temp/simpleDevice.png&gt;.
        /// </example>
        /// </summary>
        public string IconUri { get; set; }

        /// <summary>
        /// Gets or sets the time when the device state was last updated.
        /// </summary>
        public DateTime LastUpdateTime { get; set; }

        /// <summary>
        /// Gets or sets a displayable string representing the device's location.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets information about the source that may be of interest for the user.
        /// This may include device model, manufacturer or any other relevant information.
        /// </summary>
        public UserDefinedInformation[] UserDefinedInformation { get; set; }

        /// <summary>
        /// Gets or sets a list of <see cref="ScanMode"/> this device supports.
        /// </summary>
        public ScanMode[] SupportedScanModes { get; set; }

        /// <summary>
        /// Gets or sets the server thumbprint. This is required for the device management service to validate the device manager source.
        /// </summary>
        public string ServerThumbprint { get; set; }

        /// <summary>
        /// Gets or sets the API version used for the device manager registration.
        /// </summary>
        public int ApiVersion { get; set; }
    }
}
