/*
 * Holds the dental chart choice; an unset property defaults to Fdi.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Configuration
{
    public class SiteConfigurationInfo
    {
        public DentalChart DisplayDentalChart { get; set; }
    }

    public enum DentalChart
    {
        Fdi, Ada
    }
}
