using System.Collections.Concurrent;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;

namespace Evvovik.DeviceManager.Internal.XrayServicesModule.QualityChecks
{
    /// <summary>
    /// Icons by OWS device type; a later registration for the same type replaces the earlier one.
    /// </summary>
    public class OwsDeviceIconManager : IOwsDeviceIconManager
    {
        private readonly ConcurrentDictionary<string, string> _icons = new ConcurrentDictionary<string, string>();

        public void RegisterOwsDeviceIcon(string owsDeviceType, string iconResourceKey)
        {
            _icons[owsDeviceType] = iconResourceKey;
        }

        /// <summary>
        /// Null for a type nobody registered, so the caller can fall back to its default icon.
        /// </summary>
        public string GetDeviceIconForType(string owsDeviceType)
        {
            return owsDeviceType != null && _icons.TryGetValue(owsDeviceType, out var icon) ? icon : null;
        }
    }
}
