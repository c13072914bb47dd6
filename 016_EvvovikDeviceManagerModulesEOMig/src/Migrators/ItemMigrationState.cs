namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators
{
    /// <summary>
    /// State of the migration of an item.
    /// </summary>
    public enum ItemMigrationState
    {
        /// <summary>
        /// Is not migrated yet.
        /// </summary>
        NotMigrated,

        /// <summary>
        /// Is migrated successfully.
        /// </summary>
        Migrated,

        /// <summary>
        /// Migration failed.
        /// </summary>
        Failed
    }
}
