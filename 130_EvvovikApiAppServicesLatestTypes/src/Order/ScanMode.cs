/*
 * Order scan modes; Standard and Oem share Device.ScanMode's numbers.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Order
{
    public enum ScanMode
    {
        Standard = 0,

        Oem = 1,

        Service = 2,

        Acceptance = 3,

        Constancy = 4,

        Template = 5
    }
}
