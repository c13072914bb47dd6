namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems
{
    /// <summary>
    /// Type of filter that can be used to filter quality checks
    /// </summary>
    public enum ReportListFilterType
    {
        /// <summary>
        /// None is -1 and 0 is left unused, so a default-initialized value matches no named member.
        /// </summary>
        None = -1,
        All = 1,
        Location = 2,
        Device = 3,
        Sensor = 4,
        DateFrom = 5,
        DateTo = 6,
        Dates = 7
    }
}
