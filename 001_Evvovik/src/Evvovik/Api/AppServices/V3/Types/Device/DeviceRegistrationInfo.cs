/*
 * Carries device data as plain settable properties: identity, display name and image, state,
 * machine binding, accepted take types, and view and status addresses. Each property reads and
 * writes its backing field directly with no checks, so null or any other value is stored exactly
 * as given. The constructor assigns nothing, so strings and arrays start null and
 * UseWholeSpaceForAcquisitionView starts false. Addresses are kept as plain strings and are never
 * parsed here.
 */
using Evvovik.Api.AppServices.V3.Types.Media;

namespace Evvovik.Api.AppServices.V3.Types.Device
{
    public class DeviceRegistrationInfo
    {
        private string uid;
        private string displayName;
        /// <summary>
        /// The setter keeps the caller's array reference rather than a copy, so later changes to
        /// that array show through DeviceImage.
        /// </summary>
        private byte[] deviceImage;
        private DeviceState currentDeviceState;
        private string exclusivelyBoundMachineName;
        /// <summary>
        /// The array is also stored by reference, and null and empty are distinct states that
        /// nothing here converts.
        /// </summary>
        private ClassicTakeType[] acceptedTakeTypes;
        private string acquisitionViewUrl;
        private bool useWholeSpaceForAcquisitionView;
        private string settingsViewUrl;
        private string deviceStatusUrl;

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

        public byte[] DeviceImage
        {
            get => deviceImage;
            set => deviceImage = value;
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

        public ClassicTakeType[] AcceptedTakeTypes
        {
            get => acceptedTakeTypes;
            set => acceptedTakeTypes = value;
        }

        public string AcquisitionViewUrl
        {
            get => acquisitionViewUrl;
            set => acquisitionViewUrl = value;
        }

        public bool UseWholeSpaceForAcquisitionView
        {
            get => useWholeSpaceForAcquisitionView;
            set => useWholeSpaceForAcquisitionView = value;
        }

        public string SettingsViewUrl
        {
            get => settingsViewUrl;
            set => settingsViewUrl = value;
        }

        public string DeviceStatusUrl
        {
            get => deviceStatusUrl;
            set => deviceStatusUrl = value;
        }

        public DeviceRegistrationInfo()
        {
        }
    }
}
