/*
 * Carries a single string array of anatomic regions, which stays null until it is set.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class AnatomicRegionsUpdateInfo
    {
        public string[] AnatomicRegions
        {
            get;
            set;
        }
    }
}
