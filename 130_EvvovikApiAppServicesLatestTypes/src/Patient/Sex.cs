/*
 * Sex values; Unknown is zero, so unset values read as Unknown.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Patient
{
    public enum Sex
    {
        Unknown = 0,

        Male = 1,

        Female = 2,

        Diverse = 3
    }
}
