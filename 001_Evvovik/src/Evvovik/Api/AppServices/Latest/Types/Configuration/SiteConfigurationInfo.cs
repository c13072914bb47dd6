/*
 * Holds site configuration as a mutable data object whose single setting, DisplayDentalChart,
 * reads and writes a DentalChart backing field with no checks.
 */
#nullable enable

namespace Evvovik.Api.AppServices.Latest.Types.Configuration
{
    public class SiteConfigurationInfo
    {
        #region Fields

        private DentalChart _displayDentalChart;

        #endregion

        #region Properties
        public DentalChart DisplayDentalChart
        {
            get => _displayDentalChart;
            set => _displayDentalChart = value;
        }

        #endregion


        #region Constructor
        public SiteConfigurationInfo()
        {
        }
        #endregion
    }
}
