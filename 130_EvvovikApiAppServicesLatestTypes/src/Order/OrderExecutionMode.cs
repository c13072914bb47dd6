/*
 * Two order execution modes; Manual is zero, so it is the default.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Order
{
    public enum OrderExecutionMode
    {
        Manual,

        AutoAccept
    }
}
