/*
 * Carries device data as plain settable properties: identity, display name, state, machine
 * binding, accepted take types, view and status addresses, an icon and a last update time. Each
 * property reads and writes its backing field with no checks, so null or any other value is stored
 * as given. Unlike DeviceRegistrationInfo, take types are strings rather than ClassicTakeType
 * values, addresses are System.Uri rather than strings, and there is no image bytes field.
 */
namespace Evvovik.Api.AppServices.V3.Types.Device
{
    public class RegisteredDeviceInfo
    {
        private string uid;
        private string displayName;
        private DeviceState currentDeviceState;
        private string exclusivelyBoundMachineName;
        /// <summary>
        /// The array is stored by reference, so changes to the caller's array stay visible here.
        /// </summary>
        private string[] acceptedTakeTypes;
        private System.Uri acquisitionViewUrl;
        private bool useWholeSpaceForAcquisitionView;
        private System.Uri settingsViewUrl;
        private System.Uri deviceStatusUrl;
        private System.Uri iconUri;
        /// <summary>
        /// Starts as default(DateTime), which is DateTime.MinValue, until set, since the
        /// constructor assigns nothing.
        /// </summary>
        private System.DateTime lastUpdateTime;

        public string Uid
        {
            get => uid;
            set => uid = value;
        }

        public string DisplayName
        {
            get => displayName;
            set => displayName = value;
        }

        public DeviceState CurrentDeviceState
        {
            get => currentDeviceState;
            set => currentDeviceState = value;
        }

        public string ExclusivelyBoundMachineName
        {
            get => exclusivelyBoundMachineName;
            set => exclusivelyBoundMachineName = value;
        }

        public string[] AcceptedTakeTypes
        {
            get => acceptedTakeTypes;
            set => acceptedTakeTypes = value;
        }

        public System.Uri AcquisitionViewUrl
        {
            get => acquisitionViewUrl;
            set => acquisitionViewUrl = value;
        }

        public bool UseWholeSpaceForAcquisitionView
        {
            get => useWholeSpaceForAcquisitionView;
            set => useWholeSpaceForAcquisitionView = value;
        }

        public System.Uri SettingsViewUrl
        {
            get => settingsViewUrl;
            set => settingsViewUrl = value;
        }

        public System.Uri DeviceStatusUrl
        {
            get => deviceStatusUrl;
            set => deviceStatusUrl = value;
        }

        public System.Uri IconUri
        {
            get => iconUri;
            set => iconUri = value;
        }

        public System.DateTime LastUpdateTime
        {
            get => lastUpdateTime;
            set => lastUpdateTime = value;
        }

        public RegisteredDeviceInfo()
        {
        }
    }
}
