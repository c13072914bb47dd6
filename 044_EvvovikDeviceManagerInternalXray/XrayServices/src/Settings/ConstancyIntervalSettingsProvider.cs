using System.Linq;
using Evvovik.DeviceManager.API.Internal.Xray;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.API.V1.Xray.Settings;
using Evvovik.DeviceManager.Internal.XrayServicesModule.QualityChecks;

namespace Evvovik.DeviceManager.Internal.XrayServicesModule.Settings
{
    /// <summary>
    /// Reads and writes the ConstancyIntervalSettings through the settings service. Every interval that a
    /// registered quality check standard announces and the stored settings lack is added with its default.
    /// </summary>
    public class ConstancyIntervalSettingsProvider : IConstancyIntervalSettingsProvider
    {
        private readonly ISettingsService _settingsService;
        private readonly QualityCheckStandardRegistrar _qualityCheckStandardRegistrar;

        public ConstancyIntervalSettingsProvider(ISettingsService settingsService, QualityCheckStandardRegistrar qualityCheckStandardRegistrar)
        {
            _settingsService = settingsService;
            _qualityCheckStandardRegistrar = qualityCheckStandardRegistrar;
        }

        /// <summary>
        /// Missing intervals are added to the loaded object only. Nothing is written back unless
        /// the caller passes the result to SaveSettings.
        /// </summary>
        public ConstancyIntervalSettings GetSettingsObject()
        {
            var settings = _settingsService.LoadSettings<ConstancyIntervalSettings>();

            // Standards without interval registrations (null) are skipped.
            var registrations = _qualityCheckStandardRegistrar.QualityCheckStandards
                .Where(standard => standard.IntervalRegistrations != null)
                .SelectMany(standard => standard.IntervalRegistrations);
            foreach (var registration in registrations)
            {
                // A stored value is kept as it is. Only a type key that has no setting gets the
                // default.
                if (settings.GetIntervalSetting(registration.TypeKey) == null)
                {
                    var setting = new IntervalSetting(registration);
                    setting.SetToDefaultValue();
                    settings.AddIntervalSetting(setting);
                }
            }

            return settings;
        }

        public void SaveSettings(ConstancyIntervalSettings settingsObject)
        {
            _settingsService.SaveSettings(settingsObject);
        }
    }
}
