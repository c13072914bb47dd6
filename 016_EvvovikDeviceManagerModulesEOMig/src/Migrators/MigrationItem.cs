using System;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators
{
    /// <summary>
    /// Represents a migration item.
    /// </summary>
    /// <typeparam name="TMigrationType">The type of the migration object.</typeparam>
    public abstract class MigrationItem<TMigrationType> : BindableBase, IMigrationItem
    {
        private ItemMigrationState _state;

        protected MigrationItem(Guid guid, IMigrationLogger logger)
        {
            Guid = guid;
            Logger = logger;
        }

        /// <summary>
        /// Gets the GUID of the migration item.
        /// </summary>
        public Guid Guid { get; }

        /// <summary>
        /// Gets or sets the state of the migration item.
        /// </summary>
        public ItemMigrationState State
        {
            get => _state;
            // Raising property change through SetProperty lets bound views track progress while
            // the pipeline blocks update the state.
            protected set => SetProperty(ref _state, value);
        }

        /// <summary>
        /// Gets or sets the migration object.
        /// </summary>
        public TMigrationType MigrationObject { get; set; }

        /// <summary>
        /// Gets the logger for the migration item.
        /// </summary>
        public IMigrationLogger Logger { get; }

        /// <summary>
        /// Sets whether the migration item is successful.
        /// </summary>
        /// <param name="success">Whether the migration item is successful.</param>
        public void SetIsSuccessful(bool success)
        {
            // False marks the item Failed, not NotMigrated, so for DetermineState it counts as
            // started.
            State = success
                ? ItemMigrationState.Migrated
                : ItemMigrationState.Failed;
        }
    }
}
