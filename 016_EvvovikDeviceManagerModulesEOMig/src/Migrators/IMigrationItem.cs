/*
 * An item exposing its ItemMigrationState and raising property-change notifications.
 */
using System.ComponentModel;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators
{
    public interface IMigrationItem : INotifyPropertyChanged
    {
        ItemMigrationState State { get; }
    }
}
