/*
 * Carries a single non-nullable AutoCal number, which is 0 when unset.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class AutoCorrAcquisitionInfo
    {
        public double AutoCal { get; set; }
    }
}
