namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators
{
    /// <summary>
    /// Type of items to migrate.
    /// </summary>
    public enum MigrationItemType
    {
        /// <summary>
        /// Migration of devices
        /// </summary>
        Device,

        /// <summary>
        /// Migration of hardware sets.
        /// </summary>
        HardwareSet,

        /// <summary>
        /// Migration of acceptance tests.
        /// </summary>
        AcceptanceTest,

        /// <summary>
        /// Migration of constancy tests.
        /// </summary>
        ConstancyTest
    }
}
