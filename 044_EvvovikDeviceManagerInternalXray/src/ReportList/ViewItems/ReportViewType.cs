namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems
{
    /// <summary>
    /// Selects whether a report is shown in the normal reporting context or prepared for export.
    /// </summary>
    public enum ReportViewType
    {
        /// <summary>
        ///  The report is used in a usual reporting context
        /// </summary>
        Report,
        /// <summary>
        ///  The report is used for export
        /// </summary>
        ExportReport
    }
    public enum ExportPreselectionType
    {
        /// <summary>
        /// As in the filter enum, the value 0 is not assigned to any member.
        /// </summary>
        None = -1,
        XrayDepartment = 1
    }
}
