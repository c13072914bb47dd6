using System;
using Evvovik.DeviceManager.API.Internal.Xray;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.API.V1.Xray.Settings;

namespace Evvovik.DeviceManager.Internal.XrayServicesModule.Settings
{
    /// <summary>
    /// Each lookup goes through the provider, so it sees the current stored settings with defaults
    /// filled in. Change notifications go straight to the settings service.
    /// </summary>
    public class ConstancyIntervalSettingsService : IConstancyIntervalSettingsService
    {
        private readonly IConstancyIntervalSettingsProvider _constancyIntervalSettingsProvider;
        private readonly ISettingsService _settingsService;

        public ConstancyIntervalSettingsService(IConstancyIntervalSettingsProvider constancyIntervalSettingsProvider, ISettingsService settingsService)
        {
            _constancyIntervalSettingsProvider = constancyIntervalSettingsProvider;
            _settingsService = settingsService;
        }

        public IntervalSetting RetrieveIntervalSetting(Guid typeKey)
        {
            // Returns null for a type key that is neither stored nor registered by any standard.
            return _constancyIntervalSettingsProvider.GetSettingsObject().GetIntervalSetting(typeKey);
        }

        public void SubscribeSettingsChanged(SettingsChangedHandler<ConstancyIntervalSettings> action)
        {
            _settingsService.SubscribeSettingsChanged(action);
        }

        public void UnSubscribeSettingsChanged(SettingsChangedHandler<ConstancyIntervalSettings> action)
        {
            _settingsService.UnsubscribeSettingsChanged(action);
        }
    }
}
