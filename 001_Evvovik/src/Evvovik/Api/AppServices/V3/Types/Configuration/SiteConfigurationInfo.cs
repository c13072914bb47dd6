/*
 * Holds a single settable DentalChart value, which the empty constructor leaves at its default
 * until assigned.
 */
namespace Evvovik.Api.AppServices.V3.Types.Configuration
{
    public class SiteConfigurationInfo
    {
        private DentalChart displayDentalChart;

        public DentalChart DisplayDentalChart
        {
            get => displayDentalChart;
            set => displayDentalChart = value;
        }

        public SiteConfigurationInfo()
        {
        }
    }
}
