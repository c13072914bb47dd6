/*
 * Fields accepted by UpdateQualityCheck. Each is a reference or nullable type, so any of them can
 * be left null.
 */
namespace VelnoLin.Api.DeviceService.V4.Types
{
    public class QualityCheckUpdateRequest
    {
        public QualityCheckStandard Standard { get; set; }
        public string Comment { get; set; }
        public string Description { get; set; }
        public int? Interval { get; set; }
    }
}
