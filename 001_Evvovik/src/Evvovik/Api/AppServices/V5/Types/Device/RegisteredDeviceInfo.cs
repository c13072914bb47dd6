using System;
using System.Collections.Generic;

namespace Evvovik.Api.AppServices.V5.Types.Device
{
    /**
     *  RegisteredDeviceInfo
     */
    public class RegisteredDeviceInfo
    {
        /// <summary>
        /// Every field but showInSettings starts at its type's default: null references, false, and
        /// DateTime.MinValue for lastUpdateTime, until a setter or deserializer assigns it.
        /// </summary>
        private string deviceUid;
        private string verboseName;
        private DeviceState currentDeviceState;
        /// <summary>
        /// The arrays are stored and handed out by reference, so a caller that changes an element
        /// after assignment changes what this object holds.
        /// </summary>
        private string[] exclusivelyBoundMachineNames;
        private string[] acceptedTakeTypes;
        private Uri acquisitionViewUrl;
        private bool useWholeSpaceForAcquisitionView;
        private Uri settingsViewUrl;
        private Uri deviceStatusUrl;
        private Uri iconUri;
        /// <summary>
        /// Plain DateTime with no enforced Kind, so values with different Kind can be stored
        /// without conversion.
        /// </summary>
        private DateTime lastUpdateTime;
        private string location;
        private UserDefinedInformation[] userDefinedInformation;
        private ScanMode[] scanModes;
        /// <summary>
        /// Defaults to true, so an instance built without setting this flag is shown in the
        /// settings.
        /// </summary>
        private bool showInSettings = true;

        /// <summary>
        /// The unique id of the database the device belongs to. It is in an ideal world a guid.
        /// </summary>
        public string Uid
        {
            get => this.deviceUid;
            set => this.deviceUid = value;
        }

        /// <summary>
        /// Name of the device. Will be displayed in the settings.
        /// </summary>
        public string DisplayName
        {
            get => this.verboseName;
            set => this.verboseName = value;
        }

        /// <summary>
        /// Current device state as it comes from the hardware.
        /// </summary>
        public DeviceState CurrentDeviceState
        {
            get => this.currentDeviceState;
            set => this.currentDeviceState = value;
        }

        /// <summary>
        /// Machines bound to the device exclusively.
        /// </summary>
        public string[] ExclusivelyBoundMachineNames
        {
            get => this.exclusivelyBoundMachineNames;
            set => this.exclusivelyBoundMachineNames = value;
        }

        /// <summary>
        /// Names of the scanmodes decribing how the device can be used exclusively. Globaly unique.
        /// </summary>
        /// <example>
        /// ScanMode["Buccal"], ScanMode["Virtual Articulation"]
        /// </example>
        public string[] AcceptedTakeTypes
        {
            get => this.acceptedTakeTypes;
            set => this.acceptedTakeTypes = value;
        }

        /// <summary>
        /// Link to the acquisition view for the device.
        /// </summary>
        public Uri AcquisitionViewUrl
        {
            get => this.acquisitionViewUrl;
            set => this.acquisitionViewUrl = value;
        }

        /// <summary>
        /// Flag indicating whether the URI should occupy the whole space. used for device implementation that need a
        /// graphical interface to function but does not have their own base html page.
        /// </summary>
        public bool UseWholeSpaceForAcquisitionView
        {
            get => this.useWholeSpaceForAcquisitionView;
            set => this.useWholeSpaceForAcquisitionView = value;
        }

        /// <summary>
        /// Link to the settings view for the device.
        /// </summary>
        public Uri SettingsViewUrl
        {
            get => this.settingsViewUrl;
            set => this.settingsViewUrl = value;
        }

        /// <summary>
        /// Link to the device status view for the device.
        /// </summary>
        public Uri DeviceStatusUrl
        {
            get => this.deviceStatusUrl;
            set => this.deviceStatusUrl = value;
        }

        /// <summary>
        /// Link to the device icon endpoint.
        /// </summary>
        public Uri IconUri
        {
            get => this.iconUri;
            set => this.iconUri = value;
        }

        /// <summary>
        /// Date the database entry was last updated.
        /// </summary>
        public DateTime LastUpdateTime
        {
            get => this.lastUpdateTime;
            set => this.lastUpdateTime = value;
        }

        /// <summary>
        /// A string giving an indication about the physical location of the device. Admin-settable.
        /// </summary>
        public string Location {
            get => this.location;
            set => this.location = value;
        }

        /// <summary>
        /// Free-form key/value pairs; nothing here checks for null, empty or duplicate keys, so
        /// consumers must handle all three.
        /// </summary>
        public UserDefinedInformation[] UserDefinedInformation
        {
            get => this.userDefinedInformation;
            set => this.userDefinedInformation = value;
        }

        /// <summary>
        /// List of scan modes supported by the device.
        /// </summary>
        public ScanMode[] SupportedScanModes
        {
            // The backing field is scanModes, not supportedScanModes, so a rename must change both
            // accessors.
            get => this.scanModes;
            set => scanModes = value;
        }

        /// <summary>
        /// A device can be put in the background and not shown to normal users using this flag.
        /// </summary>
        public bool ShowInSettings
        {
            get => this.showInSettings;
            set => this.showInSettings = value;
        }
    }
}
