/*
 * Lists the overall migration states, from Unknown to FullyMigrated, that IDatabaseMigration
 * reports. Each value names a resource entry through LocalizedDescription, which the type
 * converter uses for display text; because nameof is used, a new value only compiles once its
 * resource entry exists.
 */
using System.ComponentModel;
using Evvovik.DeviceManager.Common.Tools.EnumHelper;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Properties;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.MigrationStatus
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum MigrationState
    {
        [LocalizedDescription(typeof(Resources), nameof(Resources.MigrationStateUnknown))]
        Unknown,
        [LocalizedDescription(typeof(Resources), nameof(Resources.MigrationStateNotStarted))]
        NotStarted,
        [LocalizedDescription(typeof(Resources), nameof(Resources.MigrationStateRunning))]
        Running,
        [LocalizedDescription(typeof(Resources), nameof(Resources.MigrationStatePartly))]
        PartlyMigrated,
        [LocalizedDescription(typeof(Resources), nameof(Resources.MigrationStateFinished))]
        FullyMigrated
    }
}
