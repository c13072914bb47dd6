/*
 * Lists filter kinds for quality-check lists: None is -1, the rest run from 1 to 7.
 */
namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew
{
    public enum FilterType
    {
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
