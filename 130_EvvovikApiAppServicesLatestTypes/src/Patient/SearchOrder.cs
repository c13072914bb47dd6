/*
 * Search sort direction: asc is zero and desc is one.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Patient
{
    public enum SearchOrder
    {
        asc = 0,
        desc = 1
    }
}
