/*
 * Holds one non-nullable double, which reads as 0 if it is never assigned.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class AutoCorrAcquisitionInfo
    {
        public double AutoCal
        {
            get;
            set;
        }
    }
}
