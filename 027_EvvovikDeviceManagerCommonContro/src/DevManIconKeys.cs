namespace Evvovik.DeviceManager.Common.Controls
{
    /// <summary>
    /// Resource keys of the Device Manager icons (IconResourceKey values).
    /// </summary>
    public static class DevManIconKeys
    {
        /// <summary>
        /// Through nameof, each key's value equals its constant's name, so renaming a constant also
        /// changes the resource key it looks up.
        /// </summary>
        public const string DevMan_IconDevice = nameof(DevMan_IconDevice);
        public const string DevMan_IconDeviceAction = nameof(DevMan_IconDeviceAction);
        public const string DevMan_IconDeviceControlCenter = nameof(DevMan_IconDeviceControlCenter);
        public const string DevMan_IconPriravex = nameof(DevMan_IconPriravex);
        public const string DevMan_IconSecuredControlCenter = nameof(DevMan_IconSecuredControlCenter);
    }
}
