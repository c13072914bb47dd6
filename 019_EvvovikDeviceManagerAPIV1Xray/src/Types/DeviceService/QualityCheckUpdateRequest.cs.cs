/*
 * The fields that can be changed on an existing quality check: standard, comment, description and
 * an optional interval.
 */
namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public class QualityCheckUpdateRequest
    {
        public QualityCheckStandard Standard { get; set; }

        public string Comment { get; set; }

        public string Description { get; set; }

        public int? Interval { get; set; }
    }
}
