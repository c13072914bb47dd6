/*
 * Tells the two check kinds apart; Acceptance is zero and so the default value.
 */
namespace VelnoLin.Api.DeviceService.V4.Types.Query
{
    public enum QualityCheckType
    {
        Acceptance,
        Constancy
    }
}
