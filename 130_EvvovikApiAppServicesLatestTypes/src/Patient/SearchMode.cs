/*
 * Patient search strictness: lax is zero and strict is one.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Patient
{
    public enum SearchMode
    {
        lax = 0,
        strict = 1
    }
}
