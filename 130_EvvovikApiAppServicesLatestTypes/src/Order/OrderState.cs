/*
 * Order states in declaration order; scheduled is zero, the default value.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Order
{
    public enum OrderState
    {
        scheduled,

        accepted,

        inProgress,

        completed
    }
}
