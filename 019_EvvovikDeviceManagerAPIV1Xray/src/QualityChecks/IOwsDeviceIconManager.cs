namespace Evvovik.DeviceManager.API.V1.Xray.QualityChecks
{
    /// <summary>
    /// Maps OWS device type strings to an icon resource key or an icon file path.
    /// </summary>
    public interface IOwsDeviceIconManager
    {
        /// <summary>
        /// Registers an icon for a given ows device type.
        /// </summary>
        /// <param name="owsDeviceType">The ows device type ('xray', 'omnicam', 'ISO')</param>
        /// <param name="iconResourceKey">The DataTemplate key in the DeviceManager resources.</param>
        void RegisterOwsDeviceIcon(string owsDeviceType, string iconResourceKey);

        /// <summary>
        /// Gets the icon string for a given ows device type. The string can either be 
        /// a resource key for a datatemplate in the DeviceManager, or the path to an icon file.
        /// That file should be located in the Resources-/Icons-folder of the DeviceManager.
        /// </summary>
        /// <param name="owsDeviceType">The OWS device type.</param>
        /// <returns></returns>
        string GetDeviceIconForType(string owsDeviceType);
    }
}
