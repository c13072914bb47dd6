/*
 * Dental chart choice with pinned values: Fdi is 0 and Ada is 1.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Configuration
{
    public enum DentalChart
    {
        Fdi = 0,
        Ada = 1
    }
}
