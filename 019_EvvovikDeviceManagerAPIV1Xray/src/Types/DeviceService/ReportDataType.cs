namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    /// <summary>
    /// The type of the data the user uploaded.
    /// </summary>
    public enum ReportDataType
    {
        /// <summary>
        /// The PDF report of the given quality check.
        /// </summary>
        Report,

        /// <summary>
        /// The ResultData node of the QC, used to restore the QC image automatically e. g.
        /// </summary>
        ReportResult
    }
}
