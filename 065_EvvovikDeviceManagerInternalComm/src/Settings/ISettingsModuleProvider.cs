using System;
using System.Collections.Generic;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Settings
{
    /// <summary>
    /// Provides the <see cref="SettingsModule"/>s of the registered settings views.
    /// </summary>
    public interface ISettingsModuleProvider
    {
        List<SettingsModule> GetSettingsModules();

        SettingsModule GetSettingsModule(Type settingsViewType);
    }
}
