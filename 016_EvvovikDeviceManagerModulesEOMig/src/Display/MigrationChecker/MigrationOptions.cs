/*
 * Settings object for whether the migration check runs at startup. It defaults to true and is
 * identified by its class name.
 */
using Evvovik.DeviceManager.API.V1.Common.Settings;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.MigrationChecker
{
    public class MigrationOptions : ISettingsObject
    {
        public MigrationOptions()
        {
            EnableMigrationChecking = true;
        }

        public bool EnableMigrationChecking { get; set; }
        public string SettingsTypeIdentifier => nameof(MigrationOptions);
    }
}
